/*
 * Runs a two-against-two match clock and team scoring. Start registers the four serialized agents
 * into a red group and a blue group. FixedUpdate counts physics ticks, and after 2500 ticks it
 * ends both groups' episodes. Goal triggers call rewardRed or rewardBlue, which give zero-sum team
 * rewards that shrink as the clock advances, then call resetTime.
 */
using System;
using UnityEngine;
using Unity.MLAgents;

public class Environment : MonoBehaviour
{
    [SerializeField] private SoccerBotAgent botred1;
    [SerializeField] private SoccerBotAgent botred2;
    [SerializeField] private SoccerBotAgent botblue1;
    [SerializeField] private SoccerBotAgent botblue2;
    /// <summary>
    /// Physics ticks since the last resetTime or timeout; its value sets the size of the goal
    /// reward.
    /// </summary>
    [NonSerialized] private float timecnt;
    private SimpleMultiAgentGroup redgroup;
    private SimpleMultiAgentGroup bluegroup;

    // Start is called before the first frame update
    void Start()
    {
        timecnt = 0;
        Debug.Log("Environment Begin");
        redgroup = new SimpleMultiAgentGroup();
        bluegroup = new SimpleMultiAgentGroup();
        redgroup.RegisterAgent(botred1);
        redgroup.RegisterAgent(botred2);
        bluegroup.RegisterAgent(botblue1);
        bluegroup.RegisterAgent(botblue2);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public float getTime()
    {
        return timecnt;
    }
    public void resetTime()
    {
        timecnt = 0;
    }
    public void rewardRed()
    {
        // Linear decay over the 2500-tick limit: at timecnt 1000 the reward is 1 - 0.4 = 0.6, so
        // red gets +0.6 and blue gets -0.6.
        float reward = 1f - timecnt / 2500;
        redgroup.AddGroupReward(reward);
        bluegroup.AddGroupReward(-reward);
    }
    public void rewardBlue()
    {
        float reward = 1f - timecnt / 2500;
        bluegroup.AddGroupReward(reward);
        redgroup.AddGroupReward(-reward);
    }

    void FixedUpdate()
    {
        timecnt++;
        // The counter is cleared before the episodes end, so the next episode starts from zero.
        if(timecnt>2500)
        {
            timecnt = 0;
            redgroup.EndGroupEpisode();
            bluegroup.EndGroupEpisode();
        }
    }
}
