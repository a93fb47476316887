namespace Survival.Ux
{
    /// <summary>
    /// Hits left and respawn time of one resource object in the scene.
    /// </summary>
    public class ResourceInstance
    {
        /// <summary>Uid of the scene object.</summary>
        public string Instance;
        /// <summary>Uid of its Resource.</summary>
        public string Resource;
        public int Health;
        /// <summary>Time when it grows back; negative while it stands.</summary>
        public float Time = -1;
    }
}
