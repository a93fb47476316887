using Zenject;

namespace Stories.Signals
{
    /// <summary>
    /// Signals of the story scenes.
    /// </summary>
    public class StoriesSignals
    {
        /// <summary>
        /// A story (by uid) is to be told.
        /// </summary>
        public class Story : Signal<string, Story>
        {
        }
    }
}
