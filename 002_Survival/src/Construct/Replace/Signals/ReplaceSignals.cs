using Construct.Model;
using Zenject;

namespace Construct.Replace.Signals
{
    /// <summary>
    /// The signals of moving a placed piece and of turning the piece being placed; one shared
    /// instance is bound per scene.
    /// </summary>
    public class ReplaceSignals
    {
        /// <summary>Replace mode starts.</summary>
        public class InitReplaceSignal : Signal<InitReplaceSignal> { }
        /// <summary>A placed piece is picked to be moved.</summary>
        public class ChooseReplaceSignal : Signal<ConstructionInstance, ChooseReplaceSignal> { }
        /// <summary>Build or replace mode ends.</summary>
        public class ResetReplaceSignal : Signal<ResetReplaceSignal> { }
        /// <summary>The piece being placed turns to its next orientation.</summary>
        public class RotateBuildingSignal : Signal<RotateBuildingSignal> { }
        /// <summary>Build mode starts: a crafted or chosen construction is being placed.</summary>
        public class CraftBuildingSignal : Signal<CraftBuildingSignal> { }

        public readonly InitReplaceSignal InitReplace = new InitReplaceSignal();
        public readonly ChooseReplaceSignal ChooseReplace = new ChooseReplaceSignal();
        public readonly ResetReplaceSignal ResetReplace = new ResetReplaceSignal();
        public readonly RotateBuildingSignal RotateBuilding = new RotateBuildingSignal();
        public readonly CraftBuildingSignal CraftBuilding = new CraftBuildingSignal();
    }
}
