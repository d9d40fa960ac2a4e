/*
 * Controller for the main game scene, built on SceneMain. Awake runs the base music check and
 * takes the first dialog as the quest dialog. Start handles scene entry and loads platform
 * patterns. ShowDialog opens dialogs by the index constants through the shared dialog manager.
 */
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;
using UnityEngine;

public class ChickenRun : SceneMain
{
    public Material mtlPlatformSurface;
    public Material mtlPlatformBase;
    Texture texPlatformSurface;
    Texture texPlatformBase;

    // The order of dialogs in following array is corresponding to dialogs UI constant declared below
    public GameObject[] dialogs;
    private GameObject questDialog;

    /// <summary>
    /// Indices into dialogs passed to ShowDialog; index 0 is the quest dialog taken in initDialogs.
    /// </summary>
    public const int GAME_OVER_DIALOG_INDEX = 1;
    public const int COMPLETE_NOT_3_STAR_DIALOG_INDEX = 3;
    public const int FAIL_DIALOG_INDEX = 4;
    public const int RATE_TIP_DIALOG_INDEX = 5;
    public const int RATE_STARS_DIALOG_INDEX = 6;
    public const int FEEDBACK_DIALOG_INDEX = 7;

    public override void Awake()
    {
        base.Awake();

        initDialogs();
    }

    public override void Start()
    {
        SceneUtil.HandleSceneEntered();

		PlatformPatternManager.Load ();
    }

    /// <summary>
    /// Records the materials' textures on enable so OnDisable can restore them, undoing any texture
    /// swapped onto these materials while the scene runs.
    /// </summary>
    void OnEnable() {
        texPlatformSurface = mtlPlatformSurface.mainTexture;
        texPlatformBase = mtlPlatformBase.mainTexture;
    }

    void OnDisable() {
        mtlPlatformSurface.mainTexture = texPlatformSurface;
        mtlPlatformBase.mainTexture = texPlatformBase;
    }

    private void initDialogs()
    {
        questDialog = dialogs[0];
    }

    public GameObject ShowDialog(int index)
    {
        return mDialogManager.Show(dialogs[index]);
    }

    public void DisMissDialog()
    {
        mDialogManager.Dismiss();
    }
}
