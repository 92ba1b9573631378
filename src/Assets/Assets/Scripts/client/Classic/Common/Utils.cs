/*
 * Static helpers for the game client: time formatting and easing, transform searches, file
 * hashing, ground placement via raycasts and the NavMesh, screen rectangles, colour and position
 * parsing, equipment visuals, effect playback, and two tables loaded from data files. Two pairs of
 * calls share static state. LoadStrideProInfo fills StrideInfo, which IsStrided reads, and
 * LoadActorDecayData fills militaryDecays, which GetActorDecay reads, so the loaders must run
 * before those queries mean anything. InitScreenScale and InitImageScale set the scale fields that
 * SetImageScaleToImage multiplies by. ModifyEquipmentVisual relies on GetChildrenGameObject,
 * PlayVisualEffect and ChangeSkinTexture: spawned objects are named after their asset so a later
 * name search can find and remove them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// The class is static so that GetChildrenGameObject can be declared as an extension method on
/// GameObject.
/// </summary>
public static class Utils
{
    #region effect display
    /// <summary>
    /// Asset names assigned to VisualEffect.asset by the Display*Effect helpers; they are public
    /// static fields rather than constants, so other code can reassign them.
    /// </summary>
    public static string EFFECT_ROLE_LEVEL_UP = "ztx_shengji";//升级
    public static string EFFECT_STRENGTHEN = "ui_qianghua";//强化
    public static string EFFECT_GET_GOLDEN = "stx_jinbi";//获得金币

    /// <summary>
    /// Read only by DisplayAddHpEffect and DisplayReliveEffect; both constants hold the same asset
    /// name, so those two calls play the same effect.
    /// </summary>
    private const string EFFECT_ADD_HP = "ztx_jiaxue";//增加血量
    private const string EFFECT_RELIVE = "ztx_jiaxue";//复活

    #region stride effect data
    /// <summary>
    /// Keyed by actor type, each list holding that type's rows in file order. It is created at
    /// declaration, so IsStrided simply returns false before LoadStrideProInfo has run.
    /// LoadStrideProInfo clears and refills it.
    /// </summary>
    private static Dictionary<EActorType, List<StrideProInfo>> StrideInfo = new Dictionary<EActorType, List<StrideProInfo>>();//角色类型, 气血配置
    #endregion
    #region closs death effect data
    //巨兽死亡数据结构：key：战斗角色ID，value：该角色对应的衰减数据
    private static Dictionary<int, List<MilitaryDecay>> militaryDecays;
    #endregion
    #endregion

    /// <summary>
    /// Milliseconds between DateTime.Now (the local clock, not UTC) and midnight of 1 January 1970
    /// as parsed, truncated to a long.
    /// </summary>
    public static long GetSystemMillisecond()
    {
        DateTime time = DateTime.Parse("01/01/1970");
        return (long)(DateTime.Now - time).TotalMilliseconds;
    }

    /// <summary>
    /// Exponential ease-out: t=0 gives 0, t=0.5 gives 1 - 2^-5 = 0.96875, and t=1 gives 1 - 2^-10 ≈
    /// 0.999, so the curve never quite reaches 1.
    /// </summary>
    public static float TweenExpoEaseOut(float t) { return 1.0f * (-Mathf.Pow(2, -10 * t) + 1); }

    /// <summary>
    /// t is shifted to t-1 in place, then (t-1)^5 + 1 is returned: t=0 gives 0, t=0.5 gives
    /// -0.03125 + 1 = 0.96875, and t=1 gives exactly 1.
    /// </summary>
    public static float TweenQuintEaseOut(float t) { return ((t = t - 1) * t * t * t * t + 1); }

    /// <summary>
    /// Splits into one-character strings by UTF-16 code unit, so a surrogate pair becomes two
    /// entries. An empty string gives an empty array, and null throws on s.Length.
    /// </summary>
    public static string[] Str2Array(string s)
    {
        int length = s.Length;
        string[] arrayHead = new string[length];
        for (int a = 0; a < length; a++)
        {
            arrayHead[a] = s.Substring(a, 1);
        }

        return arrayHead;
    }

    /// <summary>
    /// Depth-first pre-order walk that includes parent itself. When names repeat, the first
    /// transform reached keeps the key and later ones are ignored; entries already in the
    /// dictionary also block new ones.
    /// </summary>
    public static void EnumNode(Transform parent, ref Dictionary<string, Transform> nodes)
    {
        if (!nodes.ContainsKey(parent.name))
        {
            nodes.Add(parent.name, parent);
        }
        for (int i = 0; i < parent.childCount; ++i)
        {
            Transform child = parent.GetChild(i);
            EnumNode(child, ref nodes);
        }
    }

    /// <summary>
    /// Unlike the dictionary overload, parent itself is not added, only its descendants in
    /// pre-order. Nothing is de-duplicated, so a list that already holds transforms can end up with
    /// repeats.
    /// </summary>
    public static void EnumNode(Transform parent, ref List<Transform> nodes)
    {
        for (int i = 0; i < parent.childCount; ++i)
        {
            Transform child = parent.GetChild(i);
            nodes.Add(child);
            EnumNode(child, ref nodes);
        }
    }

    /// <summary>
    /// Returns the MD5 of the file's bytes as 32 lowercase hex characters, two per byte from "x2".
    /// Any exception, such as a missing file under FileMode.Open, is logged by stack trace and the
    /// method returns null.
    /// </summary>
    public static string GetFileMD5(string fileName)
    {
        try
        {
            FileStream file = new FileStream(fileName, FileMode.Open);
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] retVal = md5.ComputeHash(file);
            file.Close();
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < retVal.Length; i++)
            {
                sb.Append(retVal[i].ToString("x2"));
            }
            retVal = null;
            md5 = null;
            return sb.ToString();
        }
        catch (Exception ex)
        {
            Debuger.Log(ex.StackTrace);
        }
        return null;
    }

    /// <summary>
    /// Null transforms and non-positive scales are ignored. Otherwise localScale and the particle
    /// start values and emission rate are multiplied, e.g. scale 2 turns startSize 0.5 into 1 and
    /// startLifetime 1 into 2. Repeated calls compound: two calls with 2 give a factor of 4.
    /// </summary>
    public static void ZoomGameObject(Transform trans, float scale)
    {
        if (trans != null && scale > 0.0f)
        {
            trans.localScale *= scale;
            //particle scale
            ParticleSystem[] particles = trans.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem particle in particles)
            {
                particle.startSpeed *= scale;
                particle.startSize *= scale;
                particle.startLifetime *= scale;
                particle.emissionRate *= scale;
                // Only a system that is already playing has live particles to rescale; the others
                // pick up the new start values when they emit.
                if (particle.isPlaying)
                {
                    // GetParticles fills at most the buffer length, so no more than 100 live
                    // particles are read, scaled and written back with SetParticles.
                    ParticleSystem.Particle[] parArr = new ParticleSystem.Particle[100];
                    int count = particle.GetParticles(parArr);
                    for (int i = 0; i < count; i++)
                    {
                        parArr[i].size *= scale;
                        parArr[i].velocity *= scale;
                        parArr[i].lifetime *= scale;
                    }
                    particle.SetParticles(parArr, count);
                }
            }
        }
    }

    /// <summary>
    /// A null transform is ignored. The layer is set only on objects that carry a Renderer,
    /// ParticleSystem or Collider and are active; objects with none of these, trans itself
    /// included, keep their layer.
    /// </summary>
    public static void SetLayer(Transform trans, int layer)
    {
        if (trans == null)
        {
            return;
        }
        Renderer[] rendererArr = trans.gameObject.GetComponentsInChildren<Renderer>();
        for (int a = 0; a < rendererArr.Length; a++)
        {
            rendererArr[a].gameObject.layer = layer;
        }

        ParticleSystem[] particleArr = trans.gameObject.GetComponentsInChildren<ParticleSystem>();
        for (int a = 0; a < particleArr.Length; a++)
        {
            particleArr[a].gameObject.layer = layer;
        }

        Collider[] colliderArr = trans.gameObject.GetComponentsInChildren<Collider>();
        for (int a = 0; a < colliderArr.Length; a++)
        {
            colliderArr[a].gameObject.layer = layer;
        }
    }

    /// <summary>
    /// Searches go and all its descendants, inactive ones included because of the true argument. An
    /// empty name returns go itself. An exact name match returns at once in traversal order, with
    /// go checked first. Failing that, the last transform whose name contains name is returned,
    /// e.g. with children "left_hand" and "hand_r", searching "hand" gives "hand_r". Null is
    /// returned when nothing matches. A null name reaches string.Contains, which throws.
    /// </summary>
    public static GameObject GetChildrenGameObject(this GameObject go, string name)
    {
        if (go == null)
        {
            return null;
        }
        if (name == string.Empty)
        {
            return go;
        }
        Transform[] transArr = go.GetComponentsInChildren<Transform>(true);
        if (transArr == null)
        {
            return null;
        }
        GameObject subString = null;
        foreach (Transform trans in transArr)
        {
            if (trans.name == name)
            {
                return trans.gameObject;
            }
            if (trans.name.Contains(name))
            {
                subString = trans.gameObject;
            }
        }
        return subString;
    }

    public static bool IsVisibleFromCamera(Renderer renderer, Camera camera)
    {
        // The renderer's world AABB is tested against the six frustum planes, so a partly visible
        // object counts as visible. Occlusion by other objects is not considered.
        Plane[] planes = GeometryUtility.CalculateFrustumPlanes(camera);
        return GeometryUtility.TestPlanesAABB(planes, renderer.bounds);
    }

    public static bool IsVisibleFromCamera(Vector3 position, Camera camera)
    {
        // Viewport coordinates run 0..1 across the screen and z is the depth in front of the
        // camera. The strict comparisons mean a point exactly on an edge counts as not visible,
        // e.g. (0.5, 0.5, 10) passes but (1.0, 0.5, 10) fails.
        Vector3 newPos = camera.WorldToViewportPoint(position);
        if (newPos.z > 0 && newPos.x > 0.0f && newPos.x < 1.0f && newPos.y > 0.0f && newPos.y < 1.0f)
        {
            return true;
        }
        return false;
    }

    public static string GetTimeFormat(float time, byte type = 3)
    {
        // time is truncated to whole seconds before each division. For 93784 s: day 93784/86400 =
        // 1, hour 93784/3600 = 26 % 24 = 2, min 1563 % 60 = 3, sec 4.
        int day = (int)time / (24 * 60 * 60);
        int hour = (int)time / (60 * 60) % 24;
        int min = (int)time / 60 % 60;
        int sec = (int)time % 60;

        // Using the example above, type 3 gives "02:03:04" with the day dropped, 4 gives
        // "01:02:03:04", 5 gives "03:04" with hours dropped, and any other type gives an empty
        // string.
        switch (type)
        {
            case 3:
                return string.Format("{0:00}:{1:00}:{2:00}", hour, min, sec);
            case 4:
                return string.Format("{0:00}:{1:00}:{2:00}:{3:00}", day, hour, min, sec);
            case 5:
                return string.Format("{0:00}:{1:00}", min, sec);
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// distance is max project distance.
    /// </summary>
    /// <returns>The terrain position.</returns>
    /// <param name="pos">Position.</param>
    /// <param name="height">Height.</param>
    /// <param name="distance">Distance.</param>
    public static bool GetTerrainPos(ref Vector3 pos, float height = 2, float distance = 10)
    {
        // The ray starts at y = 200 above pos, so surfaces higher than that are never hit. The
        // method returns false only when nothing is hit and both NavMesh samples further down
        // fail; in every other case pos is overwritten and it returns true.
        Vector3 newPos = new Vector3(pos.x, 200.0f, pos.z);
        NavMeshHit hit;
        RaycastHit[] raycastHitArr = Physics.RaycastAll(newPos, Vector3.down, 999999.0f);
        // Hits are sorted by height, highest first, so the topmost surface is tried first.
        Array.Sort(raycastHitArr, delegate(RaycastHit r1, RaycastHit r2)
        {
            return r2.point.y.CompareTo(r1.point.y);
        });
        if (raycastHitArr != null && raycastHitArr.Length > 0)
        {
            bool samplePosition = false;
            Vector3 targetPos = pos;
            float temp = 999999.0f;
            for (int a = 0; a < raycastHitArr.Length; a++)
            {
                RaycastHit tempHit = raycastHitArr[a];
                // Trigger colliders and CharacterControllers are skipped during matching, though
                // they can still be the fallback at raycastHitArr[0].
                if (tempHit.collider.isTrigger || tempHit.collider is CharacterController)
                {
                    continue;
                }
                // For each surface hit, the nearest NavMesh point within distance is sampled. For
                // example, a roof hit at y=12 whose sample lands on the ground at y=3 has a gap of
                // 9 and is only remembered; a ground hit at y=3 sampling y=3.1 has a gap of 0.1.
                if (NavMesh.SamplePosition(tempHit.point, out hit, distance, NavMesh.AllAreas))
                {
                    float dis = Mathf.Abs(hit.position.y - tempHit.point.y);
                    // A gap under 0.4 means the surface hit lies on walkable NavMesh, so the raw
                    // hit point is taken and the search stops, giving (x, 3, z) in the example.
                    if (dis < 0.4f)
                    {
                        samplePosition = true;
                        targetPos = tempHit.point;
                        temp = dis;
                        break;
                    }
                    else
                    {
                        // Otherwise the sampled NavMesh position with the smallest vertical gap
                        // seen so far is kept as the candidate.
                        if (temp > dis)
                        {
                            samplePosition = true;
                            targetPos = hit.position;
                            temp = dis;
                        }
                    }
                }
            }
            if (samplePosition)
            {
                pos = targetPos;
                return true;
            }
            else
            {
                // When no hit could be matched to the NavMesh, the highest hit point is used,
                // whatever its collider.
                pos = raycastHitArr[0].point;
                return true;
            }
        }
        else
        {
            // With no raycast hits at all, the NavMesh is sampled around the original pos, first
            // within distance and then within a radius 100 times larger.
            if (NavMesh.SamplePosition(pos, out hit, distance, NavMesh.AllAreas))
            {
                pos = hit.position;
                return true;
            }
            if (NavMesh.SamplePosition(pos, out hit, distance * 100.0f, NavMesh.AllAreas))
            {
                pos = hit.position;
                return true;
            }
        }
        return false;
    }

    public static Rect GetStringRect(string name, Camera cam, Vector3 position, GUIStyle style)
    {
        // A null camera or name gives an empty rect. Otherwise the label size comes from the
        // style's CalcSize, and GetRect places the rect.
        if (cam == null || name == null)
        {
            return new Rect(0, 0, 0, 0);
        }
        Vector2 wh = style.CalcSize(new GUIContent(name));
        return GetRect(wh.x, wh.y, cam, position);
    }

    public static Rect GetRect(float width, float height, Camera cam, Vector3 position)
    {
        if (cam == null)
        {
            return new Rect(0, 0, 0, 0);
        }
        // WorldToScreenPoint has its origin at the bottom-left, while GUI rects start at the
        // top-left, hence the flip. The rect is centred horizontally with its bottom edge on the
        // point: with a screen height of 720, point (640, 300) and a 100×20 size, y = 720-300-20 =
        // 400 and the result is (590, 400, 100, 20).
        Vector3 pos = cam.WorldToScreenPoint(position);
        pos.y = Screen.height - pos.y - height;
        return new Rect(pos.x - width / 2, pos.y, width, height);
    }

    public static Texture2D Color2Gray(Texture2D tex)
    {
        if (tex == null)
        {
            return null;
        }

        // The source must be CPU-readable for GetPixels. Each pixel's r, g and b are replaced by
        // their plain average and alpha is kept, e.g. (0.9, 0.3, 0.0) becomes 0.4 in all three
        // channels. The result is a new texture, and tex itself is not modified.
        Color[] currColors = tex.GetPixels(0, 0, tex.width, tex.height);
        for (int a = 0; a < currColors.Length; a++)
        {
            float temp = (currColors[a].r + currColors[a].g + currColors[a].b) / 3;
            currColors[a].r = temp;
            currColors[a].g = temp;
            currColors[a].b = temp;
        }
        Texture2D grayTex = new Texture2D(tex.width, tex.height);
        grayTex.SetPixels(currColors);
        grayTex.Apply();
        currColors = null;
        return grayTex;
    }

    /// <summary>
    /// Ratio of the real screen to the reference size given to InitScreenScale, e.g. 1920×1080
    /// against 1280×720 gives 1.5 on each axis. Both stay 0 until that call.
    /// </summary>
    public static float scaleX;
    public static float scaleY;

    public static void InitScreenScale(float w, float h)
    {
        scaleX = Screen.width / w;
        scaleY = Screen.height / h;
    }

    public static float imageScaleX;
    public static float imageScaleY;

    public static void InitImageScale()
    {
        // Same ratio as InitScreenScale, but against a fixed 1280×720 reference.
        imageScaleX = Screen.width / 1280.0f;
        imageScaleY = Screen.height / 720.0f;
    }

    public static Rect SetImageScaleToImage(Rect rect)
    {
        // Position uses the image scale and size uses the screen scale, so both Init methods must
        // run first, or those parts come out 0. With all four factors at 1.5, (100, 50, 200, 40)
        // becomes (150, 75, 300, 60).
        return new Rect(rect.x * imageScaleX, rect.y * imageScaleY, rect.width * scaleX, rect.height * scaleY);
    }

    /// <summary>
    /// 范围  RGB(0--1, 0--1, 0--1) a
    /// </summary>
    /// <returns>The hex.</returns>
    /// <param name="clr">Clr.</param>
    public static string ColorToHex(Color clr)
    {

        // Each channel is multiplied by 255 and truncated to a byte, then packed as RRGGBBAA with
        // alpha always 0xff; clr.a is ignored. For example (1, 0.5, 0) gives 255, 127, 0 and so
        // "#ff7f00ff".
        uint colorInt = ((uint)(byte)(clr.r * byte.MaxValue) << 24) | ((uint)(byte)(clr.g * byte.MaxValue) << 16) |
            ((uint)(byte)(clr.b * byte.MaxValue) << 8) | (byte)byte.MaxValue;
        string iconHex = "#" + colorInt.ToString("x8");
        return iconHex;
    }

    public static Color currAmbientLight;

    public static Color GetMonsterNameColor(Military military)
    {
        // Gray by default; iSmallType 2 and 3 select the two other fixed colours, and any other
        // value keeps gray.
        Color tempColor = new Color(0.59f, 0.59f, 0.59f);
        if (military.iSmallType == 2)
        {
            tempColor = new Color(0.99f, 0.27f, 1);
        }
        else if (military.iSmallType == 3)
        {
            tempColor = new Color(0.99f, 0.99f, 0);
        }
        return tempColor;
    }

    /// <summary>
    /// The input is "x,y,z|x,y,z…". Segments with fewer than three parts are skipped and extra
    /// parts are ignored, e.g. "1,2,3|4,5|6,7,8,9" gives (1,2,3) and (6,7,8). float.Parse follows
    /// the current culture and throws on text that is not a number. Null gives null, while an empty
    /// string gives an empty array.
    /// </summary>
    public static Vector3[] ProcessPos(string strPos)
    {
        if (strPos == null)
        {
            return null;
        }
        string[] strSplit = strPos.Split('|');
        List<Vector3> posArr = new List<Vector3>();
        for (int a = 0; a < strSplit.Length; a++)
        {
            string[] s = strSplit[a].Split(',');
            if (s.Length > 2)
            {
                posArr.Add(new Vector3(float.Parse(s[0]), float.Parse(s[1]), float.Parse(s[2])));
            }
        }
        return posArr.ToArray();
    }

    public static Color[] ProcessColor(string strPos)
    {
        if (strPos == null)
        {
            return null;
        }
        string[] strSplit = strPos.Split('|');
        // The array is sized for every segment and later trimmed to the num valid entries. Unlike
        // ProcessPos, the method returns null rather than an empty array when no segment has four
        // parts. For example, "1,0,0,1|bad|0,1,0,0.5" gives two colours.
        Color[] posArr = new Color[strSplit.Length];
        int num = 0;
        for (int a = 0; a < strSplit.Length; a++)
        {
            string[] s = strSplit[a].Split(',');
            if (s.Length > 3)
            {
                posArr[num] = new Color(float.Parse(s[0]), float.Parse(s[1]), float.Parse(s[2]), float.Parse(s[3]));
                num++;
            }
        }
        if (num > 0)
        {
            Color[] result = new Color[num];
            for (int a = 0; a < num; a++)
            {
                result[a] = posArr[a];
            }
            return result;
        }
        return null;
    }

    public static Vector3 GetRandomPos(Vector3 origion, float raidus = 5)
    {
        // Angle and distance are each uniform, so points fall within raidus on the horizontal
        // plane around origion and are denser near the centre. The y value is unchanged.
        float ang = UnityEngine.Random.value * 360.0f;
        float dis = UnityEngine.Random.value * raidus;
        Quaternion rotate = Quaternion.Euler(0, -ang, 0);
        Vector3 newPos = origion + rotate * (Vector3.forward * dis);
        return newPos;
    }

    public static float AngleWithTarget(Transform trans, Vector3 targetPos)
    {
        // Both vectors are flattened to the horizontal plane, so height differences are ignored.
        // The result is an unsigned angle from 0 to 180 degrees and does not say which side the
        // target is on.
        Vector3 diffVec = targetPos - trans.position;
        Vector3 forWard = trans.forward;
        forWard.y = 0;
        diffVec.y = 0;
        return Vector3.Angle(forWard, diffVec.normalized);
    }

    /// <summary>
    /// There are three paths. If old and new share the same slot and model, the weapon's level
    /// children are only refreshed; for other slots nothing changes. Otherwise the old visual is
    /// removed by its slot and the new one is applied. Weapon models show children named "5", "15"
    /// and "25" by level: below 5 none are shown, 5–14 shows "5", 15–24 shows "5" and "15", and 25
    /// or more shows all, e.g. iLevel 17 hides only "25".
    /// </summary>
    public static void ModifyEquipmentVisual(GameObject parent, EquipmentVisual oldVis, EquipmentVisual newVis)
    {
        if (parent == null)
        {
            return;
        }

        if (oldVis != null && newVis != null && newVis.pos == oldVis.pos && newVis.strModel == oldVis.strModel)
        {
            if (newVis.pos == EEquipmentPos.EWeapon)
            {
                // The bones are found anywhere under parent, by exact or substring match, and the
                // model is then looked up under each bone. A missing bone yields null, which
                // GetChildrenGameObject passes on as null, so that hand is skipped.
                GameObject lefthand = GetChildrenGameObject(parent, "wuqi_youshou");
                GameObject righthand = GetChildrenGameObject(parent, "wuqi_zuoshou");

                righthand = GetChildrenGameObject(righthand, newVis.strModel);
                lefthand = GetChildrenGameObject(lefthand, newVis.strModel);

                if (righthand != null)
                {
                    Transform child5 = righthand.transform.Find("5");
                    Transform child15 = righthand.transform.Find("15");
                    Transform child25 = righthand.transform.Find("25");

                    // Every tier is enabled first and the ones above the level are then switched
                    // off, so the result depends only on iLevel and not on what was active before.
                    if (child5 != null)
                    {
                        child5.gameObject.SetActive(true);
                    }
                    if (child15 != null)
                    {
                        child15.gameObject.SetActive(true);
                    }
                    if (child25 != null)
                    {
                        child25.gameObject.SetActive(true);
                    }

                    if (newVis.iLevel < 5)
                    {
                        if (child5 != null)
                        {
                            child5.gameObject.SetActive(false);
                        }
                        if (child15 != null)
                        {
                            child15.gameObject.SetActive(false);
                        }
                        if (child25 != null)
                        {
                            child25.gameObject.SetActive(false);
                        }
                    }
                    else if (newVis.iLevel < 15)
                    {
                        if (child15 != null)
                        {
                            child15.gameObject.SetActive(false);
                        }
                        if (child25 != null)
                        {
                            child25.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        if (newVis.iLevel < 25)
                        {
                            if (child25 != null)
                            {
                                child25.gameObject.SetActive(false);
                            }
                        }
                    }
                }

                if (lefthand != null)
                {
                    Transform child5 = lefthand.transform.Find("5");
                    Transform child15 = lefthand.transform.Find("15");
                    Transform child25 = lefthand.transform.Find("25");

                    if (child5 != null)
                    {
                        child5.gameObject.SetActive(true);
                    }
                    if (child15 != null)
                    {
                        child15.gameObject.SetActive(true);
                    }
                    if (child25 != null)
                    {
                        child25.gameObject.SetActive(true);
                    }

                    if (newVis.iLevel < 5)
                    {
                        if (child5 != null)
                        {
                            child5.gameObject.SetActive(false);
                        }
                        if (child15 != null)
                        {
                            child15.gameObject.SetActive(false);
                        }
                        if (child25 != null)
                        {
                            child25.gameObject.SetActive(false);
                        }
                    }
                    else if (newVis.iLevel < 15)
                    {
                        if (child15 != null)
                        {
                            child15.gameObject.SetActive(false);
                        }
                        if (child25 != null)
                        {
                            child25.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        if (newVis.iLevel < 25)
                        {
                            if (child25 != null)
                            {
                                child25.gameObject.SetActive(false);
                            }
                        }
                    }
                }
            }
            // Returning here keeps the existing objects; nothing is destroyed or spawned again.
            return;
        }

        // Removal needs a non-empty old model name. Shoe and weapon objects are found by the name
        // PlayVisualEffect gave them.
        if (oldVis != null && oldVis.strModel != null && oldVis.strModel != string.Empty)
        {
            switch (oldVis.pos)
            {
                case EEquipmentPos.EChothes:
                    {
                        // Clothes are a texture, not a spawned object, so only the model name is
                        // handed to Resource.FreeIcon.
                        Resource.FreeIcon(oldVis.strModel);
                        break;
                    }
                case EEquipmentPos.EShoes:
                    {
                        GameObject model = GetChildrenGameObject(parent, oldVis.strModel);
                        if (model != null)
                        {
                            model.transform.parent = null;
                            UnityEngine.Object.Destroy(model);
                        }
                        break;
                    }
                case EEquipmentPos.EWeapon:
                    {
                        GameObject lefthand = GetChildrenGameObject(parent, "wuqi_youshou");
                        GameObject righthand = GetChildrenGameObject(parent, "wuqi_zuoshou");

                        GameObject modelA = GetChildrenGameObject(righthand, oldVis.strModel);
                        GameObject modelB = GetChildrenGameObject(lefthand, oldVis.strModel);
                        if (modelA != null)
                        {
                            modelA.transform.parent = null;
                            UnityEngine.Object.Destroy(modelA);
                        }
                        if (modelB != null)
                        {
                            modelB.transform.parent = null;
                            UnityEngine.Object.Destroy(modelB);
                        }
                        break;
                    }
            }
        }

        if (newVis != null && newVis.strModel != null && newVis.strModel != string.Empty)
        {
            switch (newVis.pos)
            {
                case EEquipmentPos.EChothes:
                    {
                        // Clothes are applied as a 60×60 texture from Resource.GetIcon on the
                        // skinned renderers under parent.
                        Texture2D tex = Resource.GetIcon(newVis.strModel, 60, 60, true, true);
                        ChangeSkinTexture(parent.transform, tex);
                        break;
                    }
                case EEquipmentPos.EShoes:
                    {
                        // A shoe object is spawned only if none with that name already exists
                        // under parent, which prevents duplicates.
                        if (GetChildrenGameObject(parent, newVis.strModel) == null)
                        {
                            // No bone is given, so PlayVisualEffect attaches the object to
                            // parent's root.
                            PlayVisualEffect(parent.transform, newVis.strModel, newVis.fSize);
                        }
                        break;
                    }
                case EEquipmentPos.EWeapon:
                    {
                        // Each bone gets its own instance. Either result is null if the asset is
                        // missing or that bone is not found, and the tier code below is then
                        // skipped for it.
                        GameObject model = PlayVisualEffect(parent.transform, newVis.strModel, newVis.fSize, "wuqi_youshou");
                        GameObject model2 = PlayVisualEffect(parent.transform, newVis.strModel, newVis.fSize, "wuqi_zuoshou");
                        if (model2 != null)
                        {
                            Transform child5 = model2.transform.Find("5");
                            Transform child15 = model2.transform.Find("15");
                            Transform child25 = model2.transform.Find("25");

                            if (child5 != null)
                            {
                                child5.gameObject.SetActive(true);
                            }
                            if (child15 != null)
                            {
                                child15.gameObject.SetActive(true);
                            }
                            if (child25 != null)
                            {
                                child25.gameObject.SetActive(true);
                            }

                            if (newVis.iLevel < 5)
                            {
                                if (child5 != null)
                                {
                                    child5.gameObject.SetActive(false);
                                }
                                if (child15 != null)
                                {
                                    child15.gameObject.SetActive(false);
                                }
                                if (child25 != null)
                                {
                                    child25.gameObject.SetActive(false);
                                }
                            }
                            else if (newVis.iLevel < 15)
                            {
                                if (child15 != null)
                                {
                                    child15.gameObject.SetActive(false);
                                }
                                if (child25 != null)
                                {
                                    child25.gameObject.SetActive(false);
                                }
                            }
                            else
                            {
                                if (newVis.iLevel < 25)
                                {
                                    if (child25 != null)
                                    {
                                        child25.gameObject.SetActive(false);
                                    }
                                }
                            }
                        }

                        if (model != null)
                        {
                            Transform child5 = model.transform.Find("5");
                            Transform child15 = model.transform.Find("15");
                            Transform child25 = model.transform.Find("25");

                            if (child5 != null)
                            {
                                child5.gameObject.SetActive(true);
                            }
                            if (child15 != null)
                            {
                                child15.gameObject.SetActive(true);
                            }
                            if (child25 != null)
                            {
                                child25.gameObject.SetActive(true);
                            }

                            if (newVis.iLevel < 5)
                            {
                                if (child5 != null)
                                {
                                    child5.gameObject.SetActive(false);
                                }
                                if (child15 != null)
                                {
                                    child15.gameObject.SetActive(false);
                                }
                                if (child25 != null)
                                {
                                    child25.gameObject.SetActive(false);
                                }
                            }
                            else if (newVis.iLevel < 15)
                            {
                                if (child15 != null)
                                {
                                    child15.gameObject.SetActive(false);
                                }
                                if (child25 != null)
                                {
                                    child25.gameObject.SetActive(false);
                                }
                            }
                            else
                            {
                                if (newVis.iLevel < 25)
                                {
                                    if (child25 != null)
                                    {
                                        child25.gameObject.SetActive(false);
                                    }
                                }
                            }
                        }
                        break;
                    }
            }
        }
    }

    private static GameObject PlayVisualEffect(Transform parent, string asset, float size = 1.0f, string bone = null)
    {
        // A null asset from the bundle gives null and nothing is created.
        UnityEngine.Object obj = Control.assetManager.GetObjectFromAssetBundle(asset);
        if (obj == null)
        {
            return null;
        }
        GameObject resourceObj = UnityEngine.Object.Instantiate(obj) as GameObject;
        // The instance is named exactly after the asset so that a later GetChildrenGameObject
        // search finds it by exact name, which is how ModifyEquipmentVisual removes it.
        resourceObj.name = asset;
        // With no bone the object is attached to the root of parent. A bone that cannot be found
        // destroys the fresh instance and returns null, so nothing is left in the scene.
        if (bone == null || bone == string.Empty)
        {
            resourceObj.transform.parent = parent.root;
        }
        else
        {
            GameObject go = GetChildrenGameObject(parent.gameObject, bone);
            if (go != null)
            {
                resourceObj.transform.parent = go.transform;
            }
            else
            {
                UnityEngine.Object.Destroy(resourceObj);
                return null;
            }
        }

        // Position and rotation are reset to the attachment point, and the prefab's own scale is
        // multiplied by size rather than replaced.
        resourceObj.transform.localPosition = Vector3.zero;
        resourceObj.transform.localScale *= size;
        resourceObj.transform.localRotation = Quaternion.identity;
        return resourceObj;

    }

    private static void ChangeSkinTexture(Transform target, Texture2D tex)
    {
        // Only the first material of each skinned renderer is changed. Materials whose name
        // contains "wuqi" keep their texture. Reading renderer.material gives each renderer its
        // own material instance, so other objects that share the material are not affected.
        SkinnedMeshRenderer[] renderArr = target.GetComponentsInChildren<SkinnedMeshRenderer>();
        if (renderArr != null)
        {
            foreach (SkinnedMeshRenderer renderer in renderArr)
            {
                if (renderer.material.name.Contains("wuqi"))
                {
                    continue;
                }
                renderer.material.mainTexture = tex;
            }
        }
    }

    public static void DisplayLevelUpEffect(Transform trans, float scale = 1.0f, int layer = -1)
    {
        if (trans == null)
        {
            return;
        }

        // binding is set to the target transform's name. The scale and layer arguments are passed
        // to EffectManager unchanged, and the UI sound plays together with the effect.
        VisualEffect visEff = new VisualEffect();
        visEff.asset = EFFECT_ROLE_LEVEL_UP;
        visEff.binding = trans.name;
        EffectManager.Instance.PlayVisualEffect(trans, visEff, scale, layer);
        Control.audioManager.PlayUISound("ui/shengjichenggong2", false);
    }

    public static void DisplayStrengthenEffect(Transform trans, float scale = 1.0f, int layer = -1)
    {
        if (trans == null)
        {
            return;
        }

        // Plays the same UI sound as DisplayLevelUpEffect.
        VisualEffect visEff = new VisualEffect();
        visEff.asset = EFFECT_STRENGTHEN;
        visEff.binding = trans.name;
        EffectManager.Instance.PlayVisualEffect(trans, visEff, scale, layer);
        Control.audioManager.PlayUISound("ui/shengjichenggong2", false);
    }

    public static void DisplayReliveEffect(Transform trans)
    {
        // trans must not be null, because trans.name is read before any use. Scale is fixed at 1
        // and layer at -1.
        VisualEffect visEff = new VisualEffect();
        visEff.asset = EFFECT_RELIVE;
        visEff.binding = trans.name;
        EffectManager.Instance.PlayVisualEffect(trans, visEff, 1.0f, -1);
    }

    public static void DisplayAddHpEffect(Transform trans)
    {
        // Same requirements and fixed arguments as DisplayReliveEffect, using EFFECT_ADD_HP.
        VisualEffect visEff = new VisualEffect();
        visEff.asset = EFFECT_ADD_HP;
        visEff.binding = trans.name;
        EffectManager.Instance.PlayVisualEffect(trans, visEff, 1.0f, -1);
    }

    /// <summary>
    /// 模型动作。
    /// </summary>
    public static void PlayAniamtion(GameObject gb, string clipName)
    {
        // The first state, in the Animation component's enumeration order, whose name contains
        // clipName is set to loop and played. If none matches, or the object has no Animation
        // component, nothing happens; a null gb throws.
        Animation animation = gb.GetComponent<Animation>();
        if (animation != null)
        {
            foreach (AnimationState state in animation)
            {
                string name = state.name;
                if (name.Contains(clipName))
                {
                    state.wrapMode = WrapMode.Loop;
                    animation.Play(name);
                    break;
                }
            }
        }
    }
    /// <summary>
    /// 改变模型渲染。
    /// </summary>
    public static void ChangeActorSkinShader(GameObject ob)
    {
        if (ob == null)
        {
            return;
        }

        // Only SkinnedMeshRenderers are changed. r.materials returns per-renderer instances, so
        // changing their shaders does not touch shared assets. Material names containing
        // "transparent", in any case, get the transparent rim-light shader and all others the
        // opaque one.
        Renderer[] rendererArr = ob.GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (Renderer r in rendererArr)
        {
            foreach (Material material in r.materials)
            {
                if (material.name.ToLower().Contains("transparent"))
                {
                    material.shader = Shader.Find("TalraLia/Transparent/RimLight");
                }
                else
                {
                    material.shader = Shader.Find("TalraLia/RimLight");
                }
            }
            // Receiving shadows is always turned off, and casting follows Config.isCastShadow.
            r.receiveShadows = false;
            r.castShadows = Config.isCastShadow;
        }
    }

    #region 掉落道具UI显示信息

    public static void DisplayDropEffect(DropData dropData)
    {
        // Nothing happens without data or a model name, or when the model asset is not in the
        // bundle.
        if (dropData == null || dropData.strModel == null)
        {
            return;
        }
        UnityEngine.Object obj = Control.assetManager.GetObjectFromAssetBundle(dropData.strModel);
        if (obj != null)
        {
            // The drop object is spawned at bornPos. The effect asset may be null if strEffect is
            // not found, and DropState.InitData receives it as it is.
            GameObject go = (GameObject)UnityEngine.Object.Instantiate(obj);
            go.transform.position = dropData.bornPos;
            UnityEngine.Object effect = Control.assetManager.GetObjectFromAssetBundle(dropData.strEffect);
            // Assigning a tag requires "Drop" to be defined in the project's tag list; otherwise
            // Unity throws.
            go.tag = "Drop";
            DropState state = go.AddComponent<DropState>();
            state.InitData(dropData, effect);
        }
    }

    public static void DisplayDropGOLD(Vector3 pos, int value)
    {
        DropData dropData = new DropData();
        // The gold amount is stored negated in lDropId, e.g. 50 gives -50. The drop is not spawned
        // here but handed to Control.actorManager.SetDropBornState, with a duration of 10.
        dropData.lDropId = -value;
        dropData.fDuration = 10;
        dropData.bornPos = pos;
        dropData.strModel = EFFECT_GET_GOLDEN;

        Control.actorManager.SetDropBornState(dropData);
    }

    #endregion

    #region stride

    public static void LoadStrideProInfo(ref string finish)
    {
        // The table is cleared before the file check, so a missing file leaves it empty and
        // IsStrided then returns false. On a read error, the rows read so far stay in the table
        // and finish receives an error message; on success finish is left unchanged.
        StrideInfo.Clear();
        FileIO fileIo = new FileIO("d", "ti_shouji.dat", true);
        if (fileIo.CheckFile())
        {
            try
            {
                // The layout is a short row count, then per row: an int, a byte actor type, a
                // float HP ratio, a byte comparison type and three floats. Reads must follow this
                // order exactly.
                int count = fileIo.GetShort();

                for (int i = 0; i < count; i++)
                {
                    StrideProInfo strideInfo = new StrideProInfo();

                    // The leading int of each row is read and discarded only to move past it.
                    fileIo.GetInt();
                    strideInfo.iActorType = (EActorType)fileIo.GetByte();
                    strideInfo.fCurrHpRatio = fileIo.GetFloat();
                    strideInfo.compType = fileIo.GetByte();
                    strideInfo.fMinRatio = fileIo.GetFloat();
                    strideInfo.fMaxRatio = fileIo.GetFloat();
                    strideInfo.fRamdom = fileIo.GetFloat();

                    if (!StrideInfo.ContainsKey(strideInfo.iActorType))
                    {
                        StrideInfo.Add(strideInfo.iActorType, new List<StrideProInfo>());
                    }
                    StrideInfo[strideInfo.iActorType].Add(strideInfo);
                }
            }
            catch (Exception ex)
            {
                Debuger.LogError(ex.ToString());
                finish = "读取ti_shouji时出错";
            }
        }
        fileIo.Close();
    }

    public static void LoadActorDecayData(ref string finish)//加载角色衰减数据
    {
        // The table is replaced only when the file exists; if it is missing, the previously loaded
        // dictionary is kept. On a read error, the new dictionary keeps the rows read so far and
        // finish receives the message.
        FileIO fileIo = new FileIO("d", "ti_juese_shuaijian.dat", true);
        if (fileIo.CheckFile())
        {
            try
            {
                militaryDecays = new Dictionary<int, List<MilitaryDecay>>();
                int count = fileIo.GetShort();
                for (int i = 0; i < count; i++)
                {
                    MilitaryDecay actorDecay = new MilitaryDecay();

                    // The field order must match the file exactly. Rows are grouped by
                    // iFightActor, which GetActorDecay later looks up for each fighting actor.
                    actorDecay.iFightActor = fileIo.GetInt();
                    actorDecay.iFightActorNumber = fileIo.GetInt();
                    actorDecay.iAffectActor = fileIo.GetInt();
                    actorDecay.iAffectLevel = fileIo.GetByte();
                    actorDecay.fMaxHPRatio = fileIo.GetFloat();
                    actorDecay.fRecoveryHPRatio = fileIo.GetFloat();
                    // This field is read from the file as an int, unlike the float ratios around
                    // it.
                    actorDecay.fRecoveryTimeRatio = fileIo.GetInt();
                    actorDecay.fAttackRatio = fileIo.GetFloat();
                    actorDecay.fDefenseRatio = fileIo.GetFloat();
                    actorDecay.fCritRatio = fileIo.GetFloat();
                    actorDecay.fSkCritRatio = fileIo.GetFloat();

                    if (!militaryDecays.ContainsKey(actorDecay.iFightActor))
                    {
                        militaryDecays.Add(actorDecay.iFightActor, new List<MilitaryDecay>());
                    }
                    militaryDecays[actorDecay.iFightActor].Add(actorDecay);
                }
            }
            catch (Exception ex)
            {
                finish = "加载角色衰减信息出错";
                Debuger.LogError(finish + "\n" + ex.ToString());
            }
        }
        fileIo.Close();
    }

    /// <summary>
    /// 获取角色衰减信息
    /// </summary>
    /// <param name="actor">衰减角色ID</param>
    /// <param name="type">衰减角色类型</param>
    /// <returns></returns>
    public static MilitaryDecay GetActorDecay(int actor, EActorType type)
    {
        // Returns null only when the table is empty or not loaded. Otherwise it returns a new
        // MilitaryDecay, which keeps its constructor defaults if no row matches.
        if (militaryDecays == null || militaryDecays.Count < 1)
        {
            return null;
        }
        // For players this counts entries in allFightActor that are local; for other types it
        // counts the non-local ones. It can therefore never exceed allFightActor.Count.
        int currTeamNum = 0;//当前队伍中该类型玩家数量
        if (type == EActorType.EPlayer)
        {
            foreach (int i in PlayerManager.allFightActor)
            {
                if (PlayerManager.IsLocalActor(i))
                {
                    currTeamNum++;
                }
            }
        }
        else
        {
            foreach (int i in PlayerManager.allFightActor)
            {
                if (!PlayerManager.IsLocalActor(i))
                {
                    currTeamNum++;
                }
            }
        }

        int currMaxTeamNum = 0;//当前参与战斗的最大玩家数量
        // Rows compete against curr.iAffectLevel, which starts at whatever MilitaryDecay's
        // constructor sets.
        MilitaryDecay curr = new MilitaryDecay();//最终衰减系数
        foreach (int i in PlayerManager.allFightActor)
        {
            if (!militaryDecays.ContainsKey(i))
            {
                continue;
            }
            List<MilitaryDecay> temp = militaryDecays[i];
            if (temp == null || temp.Count < 1)
            {
                continue;
            }
            foreach (MilitaryDecay decay in temp)
            {
                if (decay.iFightActorNumber > currTeamNum)
                {//获取最接近队伍数量的战斗数据
                    continue;
                }
                // currMaxTeamNum is raised before the remaining checks, so even a row rejected by
                // them makes later rows with a smaller iFightActorNumber skip. The outcome depends
                // on iteration order.
                if (decay.iFightActorNumber < currMaxTeamNum)
                {
                    continue;
                }
                else
                {
                    currMaxTeamNum = decay.iFightActorNumber;
                }
                if (decay.iFightActorNumber != PlayerManager.allFightActor.Count)
                {//配置战队信息的第一个战队不可能出现死亡效果
                    continue;
                }
                if (decay.iAffectActor != actor)
                {//是否与被衰减角色匹配
                    continue;
                }
                // A lower level is ignored, a higher level replaces all ratios, and an equal level
                // multiplies them. For example, two matching rows at a new top level with attack
                // 0.9 and 0.8 give 0.9 after the first and 0.72 after the second.
                if (decay.iAffectLevel < curr.iAffectLevel)
                {
                    continue;
                }
                else if (decay.iAffectLevel > curr.iAffectLevel)//衰减最大数据中的最大系数最为结果系数
                {
                    curr.iAffectLevel = decay.iAffectLevel;
                    curr.fMaxHPRatio = decay.fMaxHPRatio;
                    curr.fRecoveryHPRatio = decay.fRecoveryHPRatio;
                    curr.fRecoveryTimeRatio = decay.fRecoveryTimeRatio;
                    curr.fAttackRatio = decay.fAttackRatio;
                    curr.fDefenseRatio = decay.fDefenseRatio;
                    curr.fCritRatio = decay.fCritRatio;
                    curr.fSkCritRatio = decay.fSkCritRatio;
                }
                else//存在多个君王 相乘
                {
                    curr.fMaxHPRatio *= decay.fMaxHPRatio;
                    curr.fRecoveryHPRatio *= decay.fRecoveryHPRatio;
                    curr.fRecoveryTimeRatio *= decay.fRecoveryTimeRatio;
                    curr.fAttackRatio *= decay.fAttackRatio;
                    curr.fDefenseRatio *= decay.fDefenseRatio;
                    curr.fCritRatio *= decay.fCritRatio;
                    curr.fSkCritRatio *= decay.fSkCritRatio;
                }
            }
        }
        return curr;
    }

    public static bool IsStrided(EActorType bigType, float hurtCompCurrHp, float hurtCompMaxHp, float currHpCompMaxHp)
    {
        // One random draw per call is shared by every row, so the deciding row's chance is
        // compared against the same seed.
        float seed = UnityEngine.Random.value;
        bool isStrided = false;

        // Rows are looked up by the type passed in. A type with no rows, or a table not yet
        // loaded, gives false.
        currHpCompMaxHp = Mathf.Abs(currHpCompMaxHp);

        if (StrideInfo.ContainsKey(bigType) && StrideInfo[bigType] != null)
        {
            float minRatio = 1.2f;
            foreach (StrideProInfo info in StrideInfo[bigType])
            {
                // A row applies only when the current HP ratio is at or below its fCurrHpRatio
                // threshold.
                if (info.fCurrHpRatio < currHpCompMaxHp)
                {
                    continue;
                }
                // compType 3 compares the damage-to-max-HP ratio; any other compType compares the
                // damage-to-current-HP ratio.
                float hurt = Mathf.Abs(hurtCompMaxHp);
                if (info.compType != 3)
                {
                    hurt = Mathf.Abs(hurtCompCurrHp);
                }
                if (hurt >= info.fMinRatio && hurt <= info.fMaxRatio)//血量匹配
                {
                    // Among matching rows, the one with the lowest threshold decides the result,
                    // as seed <= fRamdom. minRatio starts at 1.2, so rows with a threshold of 1.2
                    // or more never decide.
                    if (info.fCurrHpRatio < minRatio)
                    {
                        minRatio = info.fCurrHpRatio;
                        if (seed <= info.fRamdom)
                        {
                            isStrided = true;
                        }
                        else
                        {
                            isStrided = false;
                        }
                    }
                }
                else//血量不匹配
                {
                    // A non-matching row with a lower threshold resets the result to false but
                    // does not lower minRatio, so a later matching row can still set it again. For
                    // example, with current HP 0.25, damage 0.25 and seed 0.4, a row with
                    // threshold 0.5, range 0.1–0.3 and chance 0.2 sets false; then a row with
                    // threshold 0.3, range 0.2–0.4 and chance 0.5 sets true.
                    if (info.fCurrHpRatio < minRatio)
                    {
                        isStrided = false;
                    }
                }
            }
        }
        return isStrided;
    }

    #endregion
}
