// Stand-in for the SWS waypoint package: a PathManager is a path whose nodes are its children, in
// order, and splineMove walks its object along one, facing the node ahead. Written from the game's
// calls.
using UnityEngine;

namespace SWS
{
    public class PathManager : MonoBehaviour { }

    public class splineMove : MonoBehaviour
    {
        public PathManager pathContainer;
        public int startPoint;
        public bool moveToPath;             // Walk to the start node first instead of being placed on it
        public bool onStart;                // Set on a prefab whose move starts in Start
        public float speed = 4;             // Units a second
        private int nextNode = -1;          // Node walked to, -1 until started

        void Start()
        {
            if (onStart)
            {
                StartMove();
            }
        }

        public void StartMove()
        {
            if (!moveToPath)
            {
                transform.position = Node(startPoint);
            }
            nextNode = moveToPath ? startPoint : (startPoint + 1) % pathContainer.transform.childCount;
        }

        public void ChangeSpeed(float value)
        {
            speed = value;
        }

        // Back to node 0 after the last.
        void Update()
        {
            if (nextNode < 0)
            {
                return;
            }
            transform.rotation = Quaternion.LookRotation(Node(nextNode) - transform.position);
            transform.position = Vector3.MoveTowards(transform.position, Node(nextNode), speed * Time.deltaTime);
            if (Vector3.Distance(transform.position, Node(nextNode)) == 0)
            {
                nextNode = (nextNode + 1) % pathContainer.transform.childCount;
            }
        }

        Vector3 Node(int index) => pathContainer.transform.GetChild(index).position;
    }
}
