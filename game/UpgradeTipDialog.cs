/*
 * After a level, recommends a chicken chosen by that level's difficulty config and shows its shop
 * icon. button1 preselects that chicken and opens the Role scene. button2 opens Role without
 * preselecting. Both log a click event, with different tab values.
 */
using UnityEngine;

public class UpgradeTipDialog : AbstractDialog
{
    private string mChicken;
    public override void Start()
    {
        base.Start();

        PlatformPatternManager.Load();

        // LevelMap sets this index when it starts a level, so it names the level just played.
        int lastLevelIndex = LevelConfigManager.sPlayingLevelIndex;
        LevelDifficulty difficulty = PlatformPatternManager.GetLevelDifficulty(lastLevelIndex);

        mChicken = difficulty.upgradeTipChicken;
        Sprite icon = ResourceManager.LoadSprite(ResourceDef.SHOP_PACK_DIR + mChicken, false);
        SceneUtil.SetImage(transform.Find("body/content/item1/icon").gameObject, icon);
    }

    public override void OnClick(GameObject go)
    {
        switch (go.name)
        {
            case "close":
                Dismiss();
                break;
            case "button1":
                AppUtils.Upload101WithTab("chicken2_tips_click", null, 4);
                // The chicken is set before the scene change so Role shows it first.
                Role.SetStartDisplayingChicken(mChicken);
                SceneUtil.GotoScene("Role");
                break;
            case "button2":
                AppUtils.Upload101WithTab("chicken2_tips_click", null, 5);
                SceneUtil.GotoScene("Role");
                break;
        }
    }
}
