/*
 * Zenject calls Tick once a frame as an ITickable, and the container supplies both lists from its
 * bindings. One Step loop runs before the LateStep loop.
 */
using System.Collections.Generic;
using Zenject;

namespace Spreadsheets.Stepables
{
    /// <summary>
    /// Drives every bound IStepable once a frame, then every ILateStepable; paused ones are
    /// skipped for that frame.
    /// </summary>
    public class StepRunner : ITickable
    {
        private readonly List<IStepable> _stepables;
        private readonly List<ILateStepable> _lateStepables;

        public StepRunner(List<IStepable> stepables, List<ILateStepable> lateStepables)
        {
            _stepables = stepables;
            _lateStepables = lateStepables;
        }

        public void Tick()
        {
            // Loops over a copy, so a Step that changes the list throws nothing. Steps added this
            // frame first run next frame, and removed ones still run this frame.
            foreach (var stepable in _stepables.ToArray())
            {
                // IsPaused is read every frame, so a paused step is skipped without being unbound.
                if (!stepable.IsPaused)
                {
                    stepable.Step();
                }
            }

            foreach (var stepable in _lateStepables.ToArray())
            {
                if (!stepable.IsPaused)
                {
                    stepable.LateStep();
                }
            }
        }
    }
}
