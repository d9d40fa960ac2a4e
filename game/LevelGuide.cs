/*
 * Shows a guide image chosen by level, so setting level to 3 or 4 loads the matching sprite onto
 * this object.
 */
using UnityEngine;

public class LevelGuide : MonoBehaviour
{
		/** 图片动画 */
		const string PATH_RES_LEVEL_3 = "UIRes/ChickenRun/Dialog/QuestDialog/speedup";
		const string PATH_RES_LEVEL_4 = "UIRes/ChickenRun/Dialog/QuestDialog/doublejump";
		private int mLevel;
		private string curImagePath = string.Empty;

		public int level {
				get{ 
						return mLevel;
				}
				set {
						mLevel = value;
						if (mLevel == 3) {
								curImagePath = PATH_RES_LEVEL_3;
						} else if (mLevel == 4) {
								curImagePath = PATH_RES_LEVEL_4;
						}
						// Other levels leave the path as it was, so the image is set only when a
						// path was chosen now or by an earlier assignment.
						if (curImagePath != string.Empty) {
								Debug.Log ("mLevel " + mLevel);
								SceneUtil.SetImage (gameObject, ResourceManager.LoadSprite (curImagePath));
				}
						}
		}

		void Awake ()
		{
		}

		public void OnClick (GameObject go)
		{
				if (go.name == "Guide") {
				}
		}
}
