using System;

namespace Save.Models
{
    /// <summary>
    /// Saved tutorial progress, handed out by TutorialManager.GetJson.
    /// </summary>
    [Serializable]
    public class TutorialJson
    {
        /// <summary>Index of the current tutorial quest in the group's list; -1 past its end.</summary>
        public int Index;
        public bool Done;
    }
}
