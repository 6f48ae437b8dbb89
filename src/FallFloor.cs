/*
 * Trigger volume below the field that restarts play. When the ball or either referenced bot enters
 * it, both bots run ResetEnv, which repositions them and the ball; no reward is given.
 */
using UnityEngine;

public class FallFloor : MonoBehaviour
{
    [SerializeField]private SoccerBotAgent botRed;
    [SerializeField]private SoccerBotAgent botBlue;
    [SerializeField]private GameObject ball;
    void Start()
    {
    }
    /// <summary>
    /// Each of the three matching objects leads to the same two resets; any other collider is
    /// ignored.
    /// </summary>
    void OnTriggerEnter(Collider other){
        if(other.gameObject==ball)        {
            Debug.Log("FALL");
            botRed.ResetEnv();
            botBlue.ResetEnv();
        }
        else if(other.gameObject==botRed.gameObject){
            Debug.Log("FALL");
            botRed.ResetEnv();
            botBlue.ResetEnv();

        }
        else if(other.gameObject==botBlue.gameObject){
            Debug.Log("FALL");
            botRed.ResetEnv();
            botBlue.ResetEnv();
            }
    }
    // Update is called once per frame
    void Update()
    {
        
    }   
}
