/*
 * Pushes a NavMeshAgent forward each frame at moveSpd, after Awake finds it here or on child Body
 * and targets the static enemyTarget once, which must already be set.
 */
using UnityEngine;

public class ZombieMoveAI : MonoBehaviour
{
    public static Transform enemyTarget;
    public NavMeshAgent m_agent;
    public ZombieAnimation m_ani;
    public float moveSpd;

    void Awake()
    {
        if (null == m_agent)
        {
            m_agent = GetComponent<NavMeshAgent>();
        }

        if (null == m_agent)
        {
            m_agent = transform.Find("Body").GetComponent<NavMeshAgent>();
        }
        m_agent.SetDestination(enemyTarget.position);
    }

    void Update()
    {
        m_agent.Move(transform.forward * moveSpd * Time.deltaTime);
    }
}
