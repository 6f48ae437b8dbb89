/*
 * Controls one soccer bot as an ML-Agents agent. Two discrete action branches drive the bot: one
 * pushes its rigidbody forward or back, the other turns it around the vertical axis. ResetEnv runs
 * at each episode start and when goals or falls occur; it restores the configured pose, puts the
 * ball near its start with a random sideways offset, and stops the ball's motion. Touching the
 * ball gives a small reward, and Update turns an upside-down bot back upright.
 */
using System;
using UnityEngine;
using Unity.MLAgents;
using Unity.MLAgents.Actuators;
using Unity.MLAgents.Sensors;

public class SoccerBotAgent : Agent
{
    [SerializeField]private Vector3 init_ball_pos = new Vector3(0, 0, 0);
    [SerializeField]private Vector3 init_agent_pos = new Vector3(0, 0, 0);
    [SerializeField]private Vector3 init_agent_angle = new Vector3(0, 0, 0);
    [SerializeField]private Transform ballTransform;
    [SerializeField]private Transform opponent_transform;
    [SerializeField]private Transform goalTransform;
    [SerializeField]private Transform opponent_goalTransform;
    [SerializeField]private float agent_vel;
    [SerializeField]private float angular_vel;
    [SerializeField]private Rigidbody ball_rb;
    Rigidbody agent_rb;
    [SerializeField]private float wg=0.0f;
    [SerializeField]private float w_towardsball=0.0f;
    [SerializeField]GameObject ball;
    /// <Reward>
    [NonSerialized] public float rm;
    [NonSerialized] public float rg;
    [NonSerialized] public float rp;
    [NonSerialized] public float rf;
    [NonSerialized] public float balltouch;
    [NonSerialized] public float bp;
    /// </Reward>
    [NonSerialized] private Vector3 dir_to_ball = Vector3.zero;
    [NonSerialized] private Vector3 dir_to_goal = Vector3.zero;
    [NonSerialized] private float move_forward=0.0f;
    [NonSerialized] private float rotate=0.0f;
    public override void OnEpisodeBegin()
    {
        ResetEnv();
    }


    public void ResetEnv()
    {
        // agent_rb is only assigned here, so OnActionReceived relies on ResetEnv having already
        // run through OnEpisodeBegin.
        agent_rb = gameObject.GetComponent<Rigidbody>();
        transform.localPosition =init_agent_pos;
        // The ball's x offset is drawn from [-1, 1], so each restart starts the ball in a slightly
        // different spot.
        ballTransform.localPosition = init_ball_pos+new Vector3(UnityEngine.Random.Range(-1.0f,1.0f), 0.0f, 0.0f);
        transform.localRotation = Quaternion.Euler(init_agent_angle.x,init_agent_angle.y,init_agent_angle.z);
        balltouch=0.0f;
        dir_to_ball = ballTransform.localPosition - transform.localPosition;
        ball_rb.velocity=Vector3.zero;
        ball_rb.angularVelocity=Vector3.zero;
        // Adding the negative of the accumulated force cancels forces already queued for this
        // physics step.
        ball_rb.AddForce(-ball_rb.GetAccumulatedForce());
    }
    /// <summary>
    /// Restores only the bot's position and rotation; the ball and the velocities are left
    /// untouched.
    /// </summary>
    public void UnflipAndReset()
    {
        transform.localPosition = init_agent_pos;
        transform.localRotation = Quaternion.Euler(init_agent_angle.x,init_agent_angle.y,init_agent_angle.z);
    }
    public override void OnActionReceived(ActionBuffers actions)
    {
        // Branch 0 works like this: 1 drives forward, 2 drives backward, and any other value
        // stands still. In branch 1, 1 gives a negative yaw, 2 a positive one, and anything else
        // no turn.
        switch (actions.DiscreteActions[0])
        {
            case 1:
                move_forward = +1;
                break;
            case 2:
                move_forward = -1;
                break;
            default:
                move_forward = 0;
                break;
        }
        switch (actions.DiscreteActions[1])
        {
            case 1:
                rotate = -1;
                break;
            case 2:
                rotate = +1;
                break;
            default:
                rotate = 0;
                break;
        }
        // The force scales with deltaTime: with agent_vel 1000 and a 0.02 s step, the bot is
        // pushed with 20 units along its forward axis.
        agent_rb.AddForce(transform.forward *Time.deltaTime * move_forward * agent_vel);
        // With angular_vel 90 and a 0.02 s step, a single turn action rotates the bot by 1.8
        // degrees.
        Quaternion turn = Quaternion.Euler(0f, rotate * angular_vel*Time.deltaTime, 0f);
        agent_rb.MoveRotation(agent_rb.rotation * turn);
    }

    public override void Heuristic(in ActionBuffers actionsOut)
    {
        var discreteActionsOut = actionsOut.DiscreteActions;
        int moveAction = 0;
        int turnAction = 0;
        // W is checked before S, and A before D, so when both keys are held the first one wins.
        if (Input.GetKey(KeyCode.W))
        {
            moveAction = 1;
        }
        else if (Input.GetKey(KeyCode.S))
        {
            moveAction = 2;
        }
        if (Input.GetKey(KeyCode.A))
        {
            turnAction = 1;
        }
        else if (Input.GetKey(KeyCode.D))
        {
            turnAction = 2;
        }
        discreteActionsOut[0] = moveAction;
        discreteActionsOut[1] = turnAction;
    }


    private void OnTriggerEnter(Collider other)
    {
        //OnTriggerEnter는 trigger 체크가 되어 있을 때 실행된다. (non-kinematic, 즉 running physics가 작동중이어야함.)
        if(other.gameObject==ball)
        {
            // Each trigger entry by the ball adds 0.0004 to the agent's reward.
            balltouch=4e-4f;
            AddReward(balltouch);
        }
    }
    // Update is called once per frame
    void Update()
    {
        dir_to_ball = ballTransform.localPosition - transform.localPosition;
        // The vector points from the ball to this agent's goal transform.
        dir_to_goal = goalTransform.localPosition - ballTransform.localPosition;
        // An up axis with y below -0.8 means the bot is nearly upside down.
        if(transform.up.y<-0.8f){
            UnflipAndReset();
        }
    }
}
