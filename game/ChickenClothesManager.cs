/*
 * Dresses the chickens under the scene object "ChickenContainer" with glasses, hats, T-shirts and
 * suit textures loaded from Resources under "NormalClothes/". The instance methods work on one
 * cached "normal" chicken, so initNormalChicken must run first to fill chickenRoot and the part
 * transforms. Each GameObject overload then finds the worn item among chickenRoot's children and
 * calls its string overload. That overload swaps the prefab or the texture and sets refreshUi when
 * it creates a new prefab. refreshAnimation then restarts every animation at "idle" and clears the
 * flag. The static methods build or retexture items on any given parent without reading or
 * changing these fields.
 */
using UnityEngine;
using System;

public class ChickenClothesManager : MonoBehaviour
{
    /// <summary>
    /// Scene object that holds one child per chicken; refreshAnimation and SetSuit walk its
    /// children.
    /// </summary>
    GameObject chickenContainer;
    GameObject hat;
    GameObject glasses;
    GameObject sunGlasses;
    GameObject tshirt;
    GameObject hatDefault;
    GameObject hatUv2;
    Transform chickenRoot;//鸡的根容
    Transform chickenNormal;//原始鸡
    Transform containerTransform;

    /// <summary>
    /// Filled by initNormalChicken; each Set method looks these parts up again by path from its
    /// parent when they are still null.
    /// </summary>
    Transform chickenMo;
    Transform chickenBody;
    Transform chickenHair;
    /// <summary>
    /// Substrings that pick the kind of glasses; each also serves as the prefab name under
    /// NormalClothes/.
    /// </summary>
    const string sunGlassName = "sunglass";
    const string gogglesName = "goggles";
    const string jokesName = "joker";

    /// <summary>
    /// Set when a Set method instantiates a new prefab and cleared by refreshAnimation, so a change
    /// that only swaps a texture does not restart the animations.
    /// </summary>
    bool refreshUi;

    void Awake()
    {
        // GameObject.Find only returns active objects, so the container must exist and be active
        // at Awake or the next line has nothing to read.
        chickenContainer = GameObject.Find("ChickenContainer");
        containerTransform = chickenContainer.transform;
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }


    /// <summary>
    /// 加载普通的鸡
    /// </summary>
    public void initNormalChicken()
    {
        // The scan runs only while chickenRoot is unset; later calls keep the cached transforms.
        if (chickenRoot == null)
        {
            // Every child whose name ends in "normal" is taken, so if there are several the last
            // one wins.
            for (int i = 0; i < containerTransform.transform.childCount; i++)
            {
                Transform childTransform = chickenContainer.transform.GetChild(i);
                if (childTransform.name.EndsWith("normal"))
                {
                    chickenRoot = childTransform;
                    chickenNormal = chickenRoot.FindChild("normal(Clone)");
                    chickenMo = chickenNormal.FindChild("chicken_mo");
                    // The indexes are fixed: body and hair must sit under the first child of
                    // "normal(Clone)", while chicken_mo is a direct child.
                    chickenBody = chickenNormal.GetChild(0).FindChild("chicken_body");
                    chickenHair = chickenNormal.GetChild(0).FindChild("chicken_hair");
                }
            }
        }
    }
    /// <summary>
    /// 设置眼镜
    /// </summary>
    /// <param name="go">Go.</param>
    public void SetGlasses(GameObject go)
    {
        // chickenRoot must already be set. The worn glasses are found again by name on each call
        // and the last match wins; if nothing matches, the field keeps its previous value.
        for (int i = 0; i < chickenRoot.childCount; i++)
        {
            if (chickenRoot.GetChild(i).name.Contains("glasses"))
            {
                glasses = chickenRoot.GetChild(i).gameObject;
            }
        }

        //name为normal的表示没有眼镜
        if (go.name.EndsWith("normal"))
        {
            //下眼镜
            if (glasses != null)
            {
                // Destroy takes effect at the end of the frame, so the field is nulled at once to
                // keep later code away from the dying object.
                Destroy(glasses);
                glasses = null;
            }
            return;
        }
        //设置眼睛
        SetGlasses(go.name, chickenRoot);
        // glasses is null here only when nothing ended up worn, so there is no new animation to
        // bring into step.
        if (glasses==null)
        {
            return;
        }
        refreshAnimation();
    }
    /// <summary>
    /// 根据眼镜名字给鸡带上眼镜
    /// </summary>
    /// <param name="glassName">Glass name.</param>
    /// <param name="parent">Parent.</param>
    public void SetGlasses(string glassName, Transform parent)
    {
        string glassResName = string.Empty;
        string texturePath = string.Empty;
        //凡是有glasses的名字都是这样实例化
        bool notWearingSunglass = glasses == null || !glasses.name.Contains(sunGlassName);
        bool notWearingGoggles = glasses == null || !glasses.name.Contains(gogglesName);
        bool notWearingJoker = glasses == null || !glasses.name.Contains(jokesName);
        // For each kind, the current item is destroyed and a prefab is chosen only when a
        // different kind, or nothing, is worn. Wearing the same kind keeps its object and only
        // changes the texture. Example: with goggles on, a sunglass name destroys the goggles,
        // sets refreshUi and selects the "sunglass" prefab.
        if (glassName.Contains(sunGlassName))
        {
            if (notWearingSunglass)
            {
                if (glasses != null)
                {
                    Destroy(glasses);
                    glasses = null;
                }
                refreshUi = true;
                glassResName = sunGlassName;
            }
            texturePath = "SunglassMaterials/";
        }
        else if (glassName.Contains(gogglesName))
        {
            if (notWearingGoggles)
            {
                if (glasses != null)
                {
                    Destroy(glasses);
                    glasses = null;
                }
                refreshUi = true;
                glassResName = gogglesName;
            }
            texturePath = "GogglesMaterials/";
        }
        else if (glassName.Contains(jokesName))
        {
            if (notWearingJoker)
            {
                if (glasses != null)
                {
                    Destroy(glasses);
                    glasses = null;
                }
                refreshUi = true;
                glassResName = jokesName;
            }
            texturePath = "JokerMaterials/";
        }
        // The load depends on refreshUi, which the kind branches above set when they choose a
        // prefab.
        if (refreshUi)
        {
            //加载眼镜预设，里面已经包括动画了
            glasses = Instantiate(Resources.Load("NormalClothes/" + glassResName), parent) as GameObject;
        }
        // A name other than sunglass, goggles or joker loads no prefab, so with no glasses worn
        // there is nothing to dress.
        if (glasses == null)
        {
            return;
        }

        //获取眼镜Mesh
        SkinnedMeshRenderer sunglassMesh = glasses.transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<SkinnedMeshRenderer>();
        //获取眼镜材质图片
        Texture sunglassTexture = Resources.Load("NormalClothes/" + texturePath + glassName + "_texture") as Texture;
        // The texture is looked up as NormalClothes/<kind folder>/<glassName>_texture; if it is
        // missing, the prefab's own material stays.
        if (sunglassTexture != null)
        {
            // Reading .material makes Unity give this renderer its own material instance, so other
            // objects that share the prefab material keep their look.
            sunglassMesh.material.mainTexture = sunglassTexture;
        }

        // Falls back to the fixed path when initNormalChicken has not cached the part.
        if (chickenMo == null)
        {
            chickenMo = parent.FindChild("normal(Clone)").FindChild("chicken_mo");
        }
        Animation chickenAnimation = chickenMo.GetComponent<Animation>();
        Animation sunglassAni = glasses.transform.GetChild(0).GetComponent<Animation>();

        if (refreshUi)
        {
        }
        // The kind checks above and the save code in Clothes both read the worn item from this
        // name.
        glasses.name = glassName;

    }
    /// <summary>
    /// Finds the worn hat by name, last match winning. It returns early when the chosen item is
    /// already worn, so picking the same hat again does nothing.
    /// </summary>
    public void SetHat(GameObject go)
    {
        for (int i = 0; i < chickenRoot.childCount; i++)
        {
            if (chickenRoot.GetChild(i).name.Contains("hat"))
            {
                hat = chickenRoot.GetChild(i).gameObject;
            }
        }

        if (hat != null && hat.name == go.name)
        {
            return;
        }
        SetHat(go.name, chickenRoot);

        // Restarts all animations at idle only if SetHat created a new prefab.
        refreshAnimation();
    }
    /// <summary>
    /// 根据帽子的名字给鸡带帽子
    /// </summary>
    /// <param name="goName">Go name.</param>
    /// <param name="parent">Parent.</param>
    public void SetHat(string goName, Transform parent)
    {
        // When hair is not cached, it is fetched from the fixed path under "normal(Clone)".
        if (chickenHair == null)
        {
            chickenHair = parent.FindChild("normal(Clone)").GetChild(0).FindChild("chicken_hair");
        }
        //如果是原始的鸡，开启鸡的头发，否者关闭鸡的头发
        if (goName.EndsWith("normal"))
        {
            chickenHair.gameObject.SetActive(true);
        }
        else
        {
            chickenHair.gameObject.SetActive(false);
        }
        // Hat textures are looked up by the bare item name with no suffix, unlike glasses and
        // T-shirts.
        string texturePath = "HatsMaterials/";
        //有帽子
        if (!goName.EndsWith("normal"))
        {
            //鸡之前没有帽子则要实例化新的鸡
            if (hat == null)
            {

                // A first hat picks its prefab by the "uv2" suffix and is named at once, so
                // neither swap check below fires on it.
                refreshUi = true;
                //加载帽子预设，里面已经包括动画了
                string hatName = goName.EndsWith("uv2") ? "hat_uv2" : "hat";
                hat = Instantiate(Resources.Load("NormalClothes/" + hatName), parent) as GameObject;
                hat.name = goName;
            }
            //原来的帽子不是uv2而是这次的帽子是uv2
            if (goName.EndsWith("uv2") && !hat.name.EndsWith("uv2"))
            {
                // Moving between the two prefabs destroys and rebuilds the hat; moving between
                // hats of the same prefab keeps the object and only changes its texture.
                refreshUi = true;
                //删除
                if (hat != null)
                {
                    Destroy(hat);
                    hat = null;
                }
                //加载帽子预设，里面已经包括动画了
                hat = Instantiate(Resources.Load("NormalClothes/hat_uv2"), parent) as GameObject;
            }
            //原来的帽子是uv2而这次的帽子不是uv2
            if (!goName.EndsWith("uv2") && hat.name.EndsWith("uv2"))
            {
                // Example: wearing a hat whose name ends in "uv2" and choosing one without that
                // suffix reaches this branch and loads "hat".
                refreshUi = true;
                //删除
                if (hat != null)
                {
                    Destroy(hat);
                    hat = null;
                }
                //加载帽子预设，里面已经包括动画了
                hat = Instantiate(Resources.Load("NormalClothes/hat"), parent) as GameObject;
            }

            //获取帽子Mesh
            SkinnedMeshRenderer hatMesh = hat.transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<SkinnedMeshRenderer>();
            //获取帽子材质图片
            Texture hatTexture = Resources.Load("NormalClothes/" + texturePath + goName) as Texture;
            // A missing texture leaves the prefab's material as it is.
            if (hatTexture != null)
            {
                hatMesh.material.mainTexture = hatTexture;
            }

            if (chickenMo == null)
            {
                chickenMo = parent.FindChild("normal(Clone)").FindChild("chicken_mo");
            }
            Animation chickenAnimation = chickenMo.GetComponent<Animation>();
            Animation hatAni = hat.transform.GetChild(0).GetComponent<Animation>();

            if (refreshUi)
            {
            }
        }
        //没有帽子
        else
        {
            // A "normal" choice removes the hat; the hair was already turned back on above.
            if (hat != null)
            {
                Destroy(hat);
                hat = null;
            }
        }
        // Naming the hat after the item lets SetHat(GameObject) spot an unchanged choice and lets
        // the uv2 checks compare against it next time.
        if (hat!=null)
        {
            hat.name = goName;
        }
    }

    /// <summary>
    /// 设置T恤
    /// </summary>
    public void SetTshirt(GameObject go)
    {
        // Same pattern as SetHat: the last child whose name contains "tshirt" is the worn one, and
        // an unchanged choice returns early.
        for (int i = 0; i < chickenRoot.childCount; i++)
        {
            if (chickenRoot.GetChild(i).name.Contains("tshirt"))
            {
                tshirt = chickenRoot.GetChild(i).gameObject;
            }
        }

        if (tshirt != null && tshirt.name == go.name)
        {
            return;
        }
        SetTshirt(go.name, chickenRoot);

        refreshAnimation();
    }
    /// <summary>
    /// 设置T恤
    /// </summary>
    /// <param name="goName">GoName.</param>
    /// <param name="parent">Parent.</param>
    public void SetTshirt(string goName, Transform parent)
    {
        string texturePath = "TshirtMaterials/";
        // The body texture is applied before the branch, so a "normal" choice also puts
        // <name>_body_texture on the bare body when that resource exists.
        if (chickenBody == null)
        {
            chickenBody = parent.FindChild("normal(Clone)").GetChild(0).FindChild("chicken_body");
        }
        SkinnedMeshRenderer chickenBodyMat = chickenBody.GetComponent<SkinnedMeshRenderer>();
        Texture chickenBodyTexture = Resources.Load("NormalClothes/" + texturePath + goName + "_body_texture") as Texture;
        if (chickenBodyTexture != null)
        {
            chickenBodyMat.material.mainTexture = chickenBodyTexture;
        }

        //有T恤
        if (!goName.EndsWith("normal"))
        {
            //鸡之前没有T恤则要实例化新的T恤
            if (tshirt == null)
            {
                // One prefab serves every T-shirt design, so an existing one is reused and only
                // renamed and retextured; only the first T-shirt sets refreshUi.
                refreshUi = true;
                //加载T恤预设，里面已经包括动画了
                tshirt = Instantiate(Resources.Load("NormalClothes/" + "tshirt"), parent) as GameObject;
            }
            tshirt.name = goName;

            //获取T恤Mesh
            SkinnedMeshRenderer tshirtMesh = tshirt.transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<SkinnedMeshRenderer>();
            //获取T恤材质图片
            Texture tshirtTexture = Resources.Load("NormalClothes/" + texturePath + goName + "_sleeve_texture") as Texture;
            // The sleeve texture goes on the T-shirt mesh, while the body texture above recolours
            // the chicken's own body.
            if (tshirtTexture != null)
            {
                tshirtMesh.material.mainTexture = tshirtTexture;
            }

            if (chickenMo == null)
            {
                chickenMo = parent.FindChild("normal(Clone)").FindChild("chicken_mo");
            }
            Animation chickenAnimation = chickenMo.GetComponent<Animation>();
            Animation tshirtAni = tshirt.transform.GetChild(0).GetComponent<Animation>();

            if (refreshUi)
            {
            }
        }
        //没有T恤
        else
        {
            // Only the extra mesh is removed; the body keeps whatever texture the "normal" lookup
            // above left on it.
            if (tshirt != null)
            {
                Destroy(tshirt);
                tshirt = null;
            }
        }
    }
    /// <summary>
    /// 切换到idle状态
    /// </summary>
    void refreshAnimation()
    {
        // Every Animation under every chicken is stopped and played again from "idle", so the
        // chickens and their items restart together.
        if (refreshUi)
        {
            for (int i = 0; i < chickenContainer.transform.childCount; i++)
            {
                Animation[] animations = chickenContainer.transform.GetChild(i).GetComponentsInChildren<Animation>();
                for (int j = 0; j < animations.Length; j++)
                {

                    animations[j].Stop();
                    animations[j].Play("idle");
                    animations[j].Blend("idle");
                }
            }
            // Clearing the flag keeps the next texture-only change from restarting the animations.
            refreshUi = false;
        }
    }

    /// <summary>
    /// 实例化帽子
    /// </summary>
    /// <returns>The hat.</returns>
    /// <param name="goName">Go name.</param>
    /// <param name="parent">Parent.</param>
    public static GameObject InstantiateHat(string goName, Transform parent)
    {
        // Uses the same prefab choice and texture path as SetHat, but builds a new object on
        // parent on every call and leaves the fields and refreshUi alone.
        string hatName = goName.EndsWith("uv2") ? "hat_uv2" : "hat";
        GameObject hatGo = Instantiate(Resources.Load("NormalClothes/" + hatName), parent) as GameObject;
        hatGo.name = goName;
        SkinnedMeshRenderer hatMesh = hatGo.transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<SkinnedMeshRenderer>();
        Texture hatTexture = Resources.Load("NormalClothes/HatsMaterials/" + goName) as Texture;
        if (hatTexture != null)
        {
            hatMesh.material.mainTexture = hatTexture;
        }
        // Hides the third child under the first child of every sibling whose name contains
        // "normal"; this method never turns that object back on.
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform childTransform = parent.GetChild(i);
            if (childTransform.name.Contains("normal"))
            {
                childTransform.GetChild(0).GetChild(2).gameObject.SetActive(false);
            }
        }
        return hatGo;
    }

    /// <summary>
    /// 实例化衬衫
    /// </summary>
    /// <returns>The tshirt.</returns>
    /// <param name="goName">Go name.</param>
    /// <param name="parent">Parent.</param>
    public static GameObject InstantiateTshirt(string goName, Transform parent)
    {
        GameObject tshirtGo = Instantiate(Resources.Load("NormalClothes/" + "tshirt"), parent) as GameObject;
        tshirtGo.name = goName;
        SkinnedMeshRenderer chickenBody = null;
        // The body renderer is found by index, not by name, and only the last sibling whose name
        // contains "normal" is used.
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform childTransform = parent.GetChild(i);
            if (childTransform.name.Contains("normal"))
            {
                chickenBody = childTransform.GetChild(0).GetChild(0).GetComponent<SkinnedMeshRenderer>();
            }
        }
        Texture texture = Resources.Load("NormalClothes/TshirtMaterials/" + goName + "_body_texture") as Texture;
        if (texture != null)
        {
            chickenBody.material.mainTexture = texture;
        }
        SkinnedMeshRenderer tshirtMesh = tshirtGo.transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<SkinnedMeshRenderer>();
        Texture tshirtTexture = Resources.Load("NormalClothes/TshirtMaterials/" + goName + "_sleeve_texture") as Texture;
        if (tshirtTexture != null)
        {
            tshirtMesh.material.mainTexture = tshirtTexture;
        }
        return tshirtGo;
    }

    /// <summary>
    /// 实例化眼镜
    /// </summary>
    /// <returns>The glasses.</returns>
    /// <param name="goName">Go name.</param>
    /// <param name="parent">Parent.</param>
    public static GameObject InstantiateGlasses(string goName, Transform parent)
    {
        string glassResName = string.Empty;
        string texturePath = string.Empty;
        // Detects the kind the same way as SetGlasses and in the same order, so a name that
        // contains two kind words takes the first.
        if (goName.Contains(sunGlassName))
        {
            glassResName = sunGlassName;
            texturePath = "SunglassMaterials/";
        }
        else if (goName.Contains(gogglesName))
        {
            glassResName = gogglesName;
            texturePath = "GogglesMaterials/";
        }
        else if (goName.Contains(jokesName))
        {
            glassResName = jokesName;
            texturePath = "JokerMaterials/";
        }
        GameObject glassGo = Instantiate(Resources.Load("NormalClothes/" + glassResName), parent) as GameObject;
        glassGo.name = goName;
        SkinnedMeshRenderer sunglassMesh = glassGo.transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<SkinnedMeshRenderer>();
        Texture sunglassTexture = Resources.Load("NormalClothes/" + texturePath + goName + "_texture") as Texture;
        if (sunglassTexture != null)
        {
            sunglassMesh.material.mainTexture = sunglassTexture;
        }
        return glassGo;
    }

    /// <summary>
    /// 设置整套衣服
    /// </summary>
    public void SetSuit(GameObject go, string chickenName)
    {
        // A chicken's key is its name from the last underscore onward, underscore included, and
        // the suit goes to every chicken whose key appears in the item name. Example: a child
        // named "x_red" gives "_red", so any item name containing "_red" dresses it.
        for (int i = 0; i < containerTransform.childCount; i++)
        {
            Transform childTransform = containerTransform.GetChild(i);
            //载入的套装名称包含鸡的名字
            if (go.name.Contains(childTransform.name.Remove(0, childTransform.name.LastIndexOf("_"))))
            {
                SetSuit(go.name, childTransform, chickenName);
            }
        }
    }

    /// <summary>
    /// 设置整套衣服
    /// </summary>
    /// <param name="goName">Go name.</param>
    /// <param name="parent">Parent.</param>
    public static void SetSuit(string goName, Transform parent,string chickenName)
    {
        // Items with "normal" in their name are ignored. The hair and body come from the last
        // child whose name contains chickenName, and textures are applied only when the item name
        // also contains chickenName.
        Transform chickenBody = null;
        Transform chickenHair = null;
        Debug.Log("SetSuit goName = "+goName);
        Debug.Log("SetSuit name = "+chickenName);
        Debug.Log("SetSuit parent = "+parent.name);
        if (goName.Contains("normal"))
        {
            Debug.Log("SetSuit return");
            return;
        }
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform childTransform = parent.GetChild(i);
            if (childTransform.name.Contains(chickenName))
            {
                // Both paths are fixed indexes three levels deep: hair is under the second child
                // and body under the first.
                chickenHair = childTransform.GetChild(1).GetChild(0).GetChild(0);
                chickenBody = childTransform.GetChild(0).GetChild(0).GetChild(0);
            }
        }
        if (goName!=null&&goName.Contains(chickenName))
        {
            SkinnedMeshRenderer hairSkinnedMesh = chickenHair.GetComponent<SkinnedMeshRenderer>();
            SkinnedMeshRenderer bodySkinnedMesh = chickenBody.GetComponent<SkinnedMeshRenderer>();
            string suitPath = "NormalClothes/";
            string hatPath = string.Empty;
            string bodyPath = string.Empty;
            //1代表总共有一个身体具体的贴图在鸡的预设里,2代表总共有二个身体一个是帽子一个是衣服
            switch (ChickenClothesConfigManager.GetChickenSuitSkins(goName))
            {
                // With one skin, the single texture named after the suit goes on the hair renderer
                // and bodyPath stays empty. With two skins, <suit>_hat goes on the hair and
                // <suit>_body goes on the body.
                case 1:
                    suitPath += "SuitMaterials/OneSkin/";
                    hatPath = suitPath + goName;
                    break;
                case 2:
                    suitPath += "SuitMaterials/TwoSkin/";
                    hatPath = suitPath + goName + "_hat";
                    bodyPath = suitPath + goName + "_body";
                    break;
                default:
                    break;
            }
            //获取衣服材质图片
            Texture hatTexture = Resources.Load(hatPath) as Texture;
            Texture bodyTexture = Resources.Load(bodyPath) as Texture;
            // A missing texture leaves the current one in place.
            if (hatTexture != null)
            {
                hairSkinnedMesh.material.mainTexture = hatTexture;
            }
            if (bodyTexture!=null)
            {
                bodySkinnedMesh.material.mainTexture = bodyTexture;
            }
        }
    }

    /// <summary>
    /// 根据具体的身体部件(比如红鸡的身体部位)获取鸡的套装的名字
    /// </summary>
    /// <returns>The chicken suit name.</returns>
    public static string GetChickenSuitName(Transform transform)
    {
        // Reverses SetSuit by reading the name of the texture on the hair renderer, using the same
        // path as SetSuit.
        SkinnedMeshRenderer hairSkinnedMesh = transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<SkinnedMeshRenderer>();
        string suitName = hairSkinnedMesh.material.mainTexture.name;
        if (suitName.Contains("_hair")||suitName.Contains("_hat"))
        {
            // Example: the two-skin texture "x_hat" gives "x", the suit name SetSuit loaded it
            // from; a one-skin texture already carries the suit name.
            suitName = suitName.Substring(0, suitName.LastIndexOf("_"));
        }
        return suitName;
    }
}
