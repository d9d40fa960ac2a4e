/*
 * Shows the player's life, gem and coin counts and keeps them in GameData. Each property setter
 * ignores negative or unchanged values, saves the new count and refreshes its text. Start
 * registers ConsumeResource and AddResource with PurchaseManager, so purchases read and change the
 * counts here. A spend larger than the stock opens the matching resource dialog instead. Only the
 * instance named StatusBar wires its add buttons, which open the Shop scene on the matching tab.
 */
using UnityEngine;
using TypogenicText.Effects;

/// <summary>
/// Passed to a consume callback with the caller's info and whether the cost was covered.
/// </summary>
public class ConsumeResult
{
	public ConsumeInfo info;
	public bool isSuccess;
	public ConsumeResult(ConsumeInfo info, bool result)
	{
		this.info = info;
		this.isSuccess = result;
	}
};

public class StatusBar : MonoBehaviour
{
	private const string PATH_RESOURCE_DIALOG = "Dialog/ResourceDialog/";
	private const string PATH_RESOURCE_DIALOG1 = "Dialog/ChickenRunDialog/Quest Dialogs";
	private const string DIALOG_COIN = "ResCoinDialog";
	private const string DIALOG_GEM = "ResGemDialog";
	private const string DIALOG_LIFE = "ResLifeDialog";
	private const string NAME_STATUSBAR = "StatusBar";
	private const string MAIN = "Main";
	private const string BUTTON_ADD_COIN = "AddCoin";
	private const string BUTTON_ADD_GEM = "AddGem";
	private const string BUTTON_ADD_LIFE = "AddLife"; 

	public TypogenicText2D m_LifeText;
	public TypogenicText2D m_GemText;
	public TypogenicText2D m_CoinText;
	public GameObject m_AddLife;
	public GameObject m_AddGem;
	public GameObject m_AddCoin;
	public GameObject m_LifeCountDown;

	private GameData mGameData;
	/// <summary>
	/// The setters never store -1, so Awake's first assignment of any non-negative saved count
	/// passes the change check and fills the text.
	/// </summary>
	private int mLife = -1;
	private int mGem = -1;
	private int mCoin = -1;
	private DialogManagerNew mDialogManager;
	private bool isAlone = false;

	void Awake()
	{
		mGameData = GameData.GetInstance();
		life = mGameData.GetInt("life");
		gem = mGameData.GetInt("gem");
		coin = mGameData.GetInt("coin");

		mDialogManager = GameObject.Find(MAIN).GetComponent<DialogManagerNew>();
		isAlone = gameObject.name != NAME_STATUSBAR;
		if (!isAlone)
		{
			SetButtonListeners ();
		}
	}

	#region Event
	void Start ()
	{
		PurchaseManager.GetInstance().SetConsumeResource(new PurchaseManager.ConsumeResource(ConsumeResource));
		PurchaseManager.GetInstance().SetAddResource(new PurchaseManager.AddResource(AddResource));

		// Awake raises life from -1, which the setter doesn't treat as a loss, so a low count at
		// launch starts the countdown here instead.
		if (life < 10) {
			LifeCountDownTask.StartTask(this);
		}
	}
	#endregion

	#region control
	public int life
	{
		get
		{
			return mLife;
		}
		set
		{
			if (mLife != value && value >= 0)
			{
				// Starts the countdown only on a drop that lands below 10, such as 10 to 9, and
				// not on a rise such as 5 to 7.
				if (mLife > value && value < 10) {
					LifeCountDownTask.StartTask(this);
				}

				mLife = value;
				mGameData.SetInt("life", value);
				if(m_LifeText != null)
				{
                    // Counts above 99 are stored in full but shown as 99.
                    m_LifeText.Text = value > 99 ? "99" : value + "";
				}
			}
		}
	}

	public int gem
	{
		get
		{
			return mGem;
		}
		set
		{
			if (mGem != value && value >= 0)
			{
				mGem = value;
				mGameData.SetInt("gem", value);
				if(m_GemText != null)
				{
					m_GemText.Text = "" + value;
				}
			}
		}
	}

	public int coin
	{
		get
		{
			return mCoin;
		}
		set
		{
			if (mCoin != value && value >= 0)
			{
				mCoin = value;
				mGameData.SetInt("coin", value);
				if (m_CoinText != null )
				{
					m_CoinText.Text = "" + value;
				}
			}
		}
	}

	/// <summary>
	/// Rejects unchanged or negative targets; otherwise sets coin through the setter.
	/// </summary>
	public void StartCoinAnimation(int newCoin)
	{
		if (coin == newCoin || newCoin < 0)
		{
			return;
		}

		if (isAlone) {
		    coin = newCoin;
			return;
		}

        coin = newCoin;
    }

	public void StartGemAnimation(int newGem)
	{
		if (gem == newGem || newGem < 0)
		{
			return;
		}
		if (isAlone) {
            gem = newGem;
		}
        gem = newGem;
    }

	public void StartLifeAnimation(int newLife)
	{
		if (life == newLife || newLife < 0)
		{
			return;
		}
		if (isAlone) {
            life = life;
		}
        life = newLife; 
	}
	#endregion

	#region onEvent listener
	/// <summary>
	/// Opens the Shop scene with a tab name that matches ShopTab's tab names, such as its default
	/// TabCoin; clicks from any other button are ignored.
	/// </summary>
	public void OnClick(GameObject go)
	{
		string curSceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
		string buttonName = go.name;
		
		switch (buttonName)
		{
		case BUTTON_ADD_LIFE:
			AppUtils.Upload101WithTab("chicken2_shop_enter", string.Empty, 2);
		    SceneUtil.GotoScene("Shop", curSceneName, 0, "TabLife");
			break;
		case BUTTON_ADD_GEM:
			AppUtils.Upload101WithTab("chicken2_shop_enter", string.Empty, 4);
		    SceneUtil.GotoScene("Shop", curSceneName, 0, "TabGem");
			break;
		case BUTTON_ADD_COIN:
			AppUtils.Upload101WithTab("chicken2_shop_enter", string.Empty, 3);
		    SceneUtil.GotoScene("Shop", curSceneName, 0, "TabCoin");
			break;
		}
	}
	#endregion

	#region public interface		
	public void ConsumeResource(string type, int cost, OnConsumeResult onResult)
	{
		ConsumeResource(type, cost, null, onResult);
	}

	/// <summary>
	/// Compares the current count with cost and reports to onResult before deducting anything.
	/// Example: 50 coins and a cost of 80 fail and open the coin dialog with a lack of 30, while
	/// 100 coins and a cost of 30 succeed and leave 70. An unknown type counts as 0, so only a cost
	/// of 0 or less succeeds, and nothing is deducted.
	/// </summary>
	public void ConsumeResource(string type, int cost, ConsumeInfo info, OnConsumeResult onResult)
	{
		int typeValue = 0;
		System.Action<int> action = null;
		switch(type)
		{
		case "coin":
			// The complete dialog credits coins and gems to GameData directly, so they are read afresh.
			typeValue = coin = mGameData.GetInt("coin");
			action = StartCoinAnimation;
			break;
		case "gem":
			typeValue = gem = mGameData.GetInt("gem");
			action = StartGemAnimation;
			break;
		case "life":
			typeValue = life;
			action = StartLifeAnimation;
			break;
		}

		Debug.Log ("typeValue " + typeValue);
		Debug.Log ("cost " + cost);
		if(typeValue < cost)
		{
			onResult (new ConsumeResult (info, false));
			OnResourceNotEnough(type,(cost - typeValue));
		}
		else
		{
			onResult (new ConsumeResult (info, true));
			if(action != null)
			{
				action(typeValue - cost);
			}
		}
	}

	/// <summary>
	/// Unknown types are ignored, and a sum that would fall below 0 is dropped by the setters.
	/// </summary>
	public void AddResource(string resourceType, int addend)
	{
		switch(resourceType)
		{
		case "coin":
			{
				if (isAlone) {
					coin += addend;
				} else {
					StartCoinAnimation (coin + addend);
				}
			}
			break;
			
		case "gem":
			{
				if (isAlone) {
					gem += addend;
				} else {
					StartGemAnimation (gem + addend);
				}
			}
			break;
			
		case "life":
			{
				if (isAlone) {
					life += addend;
				} else {
					StartLifeAnimation (life + addend);
				}
				break;
			}
		}
	}

	public void UpdateCountDownText(string timeStr)
	{
		if (m_LifeCountDown != null) {
			SceneUtil.SetTitle (m_LifeCountDown, timeStr);
		}
	}

    #endregion

    /// <summary>
    /// Loads the dialog prefab for type under PATH_RESOURCE_DIALOG and shows it through the
    /// DialogManagerNew on Main. It then hands the dialog this bar, the shortfall and the type; if
    /// Show returns no dialog, nothing else happens.
    /// </summary>
    void OnResourceNotEnough(string type, int lackCount)
    {
        string path = string.Empty;

        Debug.Log("OnResourceNotEnough type " + type);

        switch(type)
        {
        case "coin":
            path = DIALOG_COIN;
            break;

        case "gem":
            path = DIALOG_GEM;
            break;

        case "life":
            path = DIALOG_LIFE;
            break;
        }

        GameObject dialog = mDialogManager.Show(ResourceManager.LoadPrefab(PATH_RESOURCE_DIALOG + path, true));
        Debug.Log("OnResourceNotEnough dialog " + dialog);
        if (dialog == null)
        {
            return;
        }

        ResourceDialog dialogController = dialog.GetComponent<ResourceDialog>();
        dialogController.mStatusBarController = this;
        dialogController.mLackCount = lackCount;
        dialogController.resourceType = type;
    }

	/// <summary>
	/// Called from Awake, and only for the instance named StatusBar.
	/// </summary>
	private void SetButtonListeners()
	{
        SceneUtil.AttachNguiButton(m_AddLife.gameObject, OnClick, true);
        SceneUtil.AttachNguiButton(m_AddGem, OnClick, true);
        SceneUtil.AttachNguiButton(m_AddCoin, OnClick, true);
	}
}
