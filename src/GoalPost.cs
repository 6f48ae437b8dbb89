/*
 * Goal trigger that scores for the team named by mytag when the ball enters it. It then restarts
 * the match clock and resets both bots, which also places the ball again.
 */
using UnityEngine;

public class GoalPost : MonoBehaviour
{
    [SerializeField]private SoccerBotAgent my_bot;
    [SerializeField]private SoccerBotAgent opponent_bot;
    [SerializeField]private GameObject ball;
    [SerializeField]private string mytag;
    [SerializeField]private Environment env;
    void Start()
    {
    }
    private void OnTriggerEnter(Collider other) {
        if(other.gameObject==ball){
            // The tag must equal "red" or "blue" exactly; any other value skips the reward but
            // still resets.
            if(mytag=="red"){
                Debug.Log("RedGoal");
                env.rewardRed();
            }
            else if(mytag=="blue"){
                Debug.Log("BlueGoal");
                env.rewardBlue();
            }
            // The clock is reset only after the reward, because the reward is computed from the
            // elapsed time.
            env.resetTime();
            my_bot.ResetEnv();
            opponent_bot.ResetEnv();
        }
    }
    // Update is called once per frame
    void Update()
    {

    }
}
