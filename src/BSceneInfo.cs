using System.Collections.Generic;

/// <summary>
/// The levels of one scene, in play order.
/// </summary>
[System.Serializable]
public class BSceneInfo
{
    public List<BLevelInfo> levelInfos = new List<BLevelInfo>();
}
