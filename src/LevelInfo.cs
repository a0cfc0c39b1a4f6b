/// <summary>
/// LevelInfo holds one level's settings: its id, group, text, pass time, level and track type,
/// distance, two generic parameters, prize, and scene type and time. The special property is
/// computed rather than stored, and is true only for Gold and Endless levels.
/// </summary>
public class LevelInfo
{
    public int id { get; set; }
    public int group { get; set; }
    public string name { get; set; }
    public string desc { get; set; }
    public int passTime { get; set; }
    public LevelType levelType { get; set; }
    public TrackType trackType { get; set; }
    public int distance { get; set; }
    public int param1 { get; set; }
    public int param2 { get; set; }
    public int prize { get; set; }
    public bool special 
    {
        get
        {
            return levelType == LevelType.Gold || levelType == LevelType.Endless;
        }
    }

    public SceneType sceneType { get; set; }

    public SceneTime sceneTime { get; set; }
}

public enum LevelType { Sub, LimitTime, LimitSpeed, Overtake, Gold, Endless }

public enum TrackType { OneWay, TwoWay }

public enum SceneType { Coast, Random }

public enum SceneTime { Noon, Dusk, Night }
