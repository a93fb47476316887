namespace Setting.ScriptableObject
{
    /// <summary>
    /// The graphics settings asset the Builder is given.
    /// </summary>
    [UnityEngine.CreateAssetMenu(menuName = "Settings/GraphicsSetting", fileName = "GraphicsSetting")]
    public class GraphicsSetting : UnityEngine.ScriptableObject
    {
    }
}
