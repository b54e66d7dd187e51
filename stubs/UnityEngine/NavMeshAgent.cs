// Stand-in for Unity 4's NavMeshAgent (namespace UnityEngine): own code; no navigation mesh, the agent walks straight to its destination.
namespace UnityEngine
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;

        bool mHasPath;
        Vector3 mDestination;

        // Sets the goal and (as in Unity 4) starts moving again after Stop.
        public bool SetDestination(Vector3 target)
        {
            mDestination = target;
            mHasPath = true;
            return true;
        }

        public void Stop()
        {
            mHasPath = false;
        }

        // A relative move, as the game drives it itself.
        public void Move(Vector3 offset)
        {
            transform.position = transform.position + offset;
        }

        // Each frame: a straight step of speed * deltaTime towards the destination, facing the way it goes.
        void Update()
        {
            if (!mHasPath) return;
            Vector3 to = mDestination - transform.position;
            float left = to.magnitude;
            if (left <= stoppingDistance || left < 1e-4f)
            {
                mHasPath = false;
                return;
            }
            float step = Mathf.Min(speed * Time.deltaTime, left - stoppingDistance);
            transform.position = transform.position + to * (step / left);
            Vector3 flat = new Vector3(to.x, 0f, to.z);
            if (flat.sqrMagnitude > 1e-6f)
                transform.rotation = Quaternion.LookRotation(flat);
        }
    }
}
