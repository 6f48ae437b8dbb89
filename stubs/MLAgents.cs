// Stand-in for the ML-Agents runtime, which can't be had here: no trainer and no model, so every
// decision comes from the agent's Heuristic. Only the members that src/ and example/ call.
using System.Collections.Generic;
using UnityEngine;
using Unity.MLAgents.Actuators;

namespace Unity.MLAgents.Sensors { }

namespace Unity.MLAgents.Actuators
{
    public class ActionBuffers
    {
        public readonly int[] DiscreteActions;
        public ActionBuffers(params int[] discreteActions) => DiscreteActions = discreteActions;
    }
}

namespace Unity.MLAgents
{
    public class Agent : MonoBehaviour
    {
        float reward;
        bool begun;
        // What the agent's groups gave it this episode, kept apart from its own reward.
        public float groupReward { get; internal set; }

        public virtual void OnEpisodeBegin() { }
        public virtual void OnActionReceived(ActionBuffers actions) { }
        public virtual void Heuristic(in ActionBuffers actionsOut) { }
        public void AddReward(float increment) => reward += increment;
        public float GetCumulativeReward() => reward;

        // One decision over two discrete branches; the first begins the episode.
        public void RequestDecision()
        {
            if (!begun)
                EndEpisode();
            var actions = new ActionBuffers(new int[2]);
            Heuristic(in actions);
            OnActionReceived(actions);
        }

        public void EndEpisode()
        {
            reward = groupReward = 0;
            begun = true;
            OnEpisodeBegin();
        }
    }

    public class SimpleMultiAgentGroup
    {
        readonly List<Agent> agents = new List<Agent>();
        public void RegisterAgent(Agent agent) => agents.Add(agent);

        public void AddGroupReward(float reward)
        {
            foreach (var agent in agents)
                agent.groupReward += reward;
        }

        public void EndGroupEpisode()
        {
            foreach (var agent in agents)
                agent.EndEpisode();
        }
    }
}
