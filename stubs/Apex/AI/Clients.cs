// Plain stand-in for the Apex Utility AI library's clients (IContextProvider, IUtilityAIClient, UtilityAIClient): a running client, ticked by UtilityAIComponent, runs its AI once per interval with the context its IContextProvider gives.
using System;
using Apex.AI;

namespace Apex.AI.Components
{
    /// <summary>
    /// Implemented by a component on the same GameObject as the UtilityAIComponent.
    /// </summary>
    public interface IContextProvider
    {
        IAIContext GetContext(Guid aiId);
    }

    public enum UtilityAIClientState
    {
        Stopped,
        Running,
        Paused
    }

    public interface IUtilityAIClient
    {
        IUtilityAI ai { get; }

        UtilityAIClientState state { get; }

        void Start();

        void Stop();

        void Pause();

        void Resume();
    }

    public sealed class UtilityAIClient : IUtilityAIClient
    {
        private readonly IContextProvider _contextProvider;
        private readonly float _interval;
        private float _nextTime;

        public UtilityAIClient(IUtilityAI ai, IContextProvider contextProvider, float interval)
        {
            this.ai = ai;
            _contextProvider = contextProvider;
            _interval = interval;
        }

        public IUtilityAI ai { get; private set; }

        public UtilityAIClientState state { get; private set; }

        /// <summary>
        /// A stopped or paused client runs again; the first decision comes at the next tick.
        /// Starting a running client changes nothing.
        /// </summary>
        public void Start()
        {
            if (state != UtilityAIClientState.Running)
            {
                state = UtilityAIClientState.Running;
                _nextTime = float.NegativeInfinity;
            }
        }

        public void Stop()
        {
            state = UtilityAIClientState.Stopped;
        }

        public void Pause()
        {
            if (state == UtilityAIClientState.Running)
            {
                state = UtilityAIClientState.Paused;
            }
        }

        public void Resume()
        {
            if (state == UtilityAIClientState.Paused)
            {
                state = UtilityAIClientState.Running;
            }
        }

        /// <summary>
        /// Runs the AI once when running and its interval has passed since the last run; a
        /// provider that has no context yet skips the run.
        /// </summary>
        public void Tick(float time)
        {
            if (state != UtilityAIClientState.Running || time < _nextTime)
            {
                return;
            }

            _nextTime = time + _interval;
            IAIContext context = _contextProvider.GetContext(ai.id);
            if (context != null)
            {
                ai.ExecuteOnce(context);
            }
        }
    }
}
