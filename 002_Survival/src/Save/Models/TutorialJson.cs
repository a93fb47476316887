using System;

namespace Save.Models
{
    /// <summary>
    /// Saved tutorial progress, handed out by TutorialManager.GetJson.
    /// </summary>
    [Serializable]
    public class TutorialJson
    {
    }
}
