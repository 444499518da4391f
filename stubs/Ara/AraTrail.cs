// Stand-in for the Ara trail renderer (a Unity asset): a component whose emit says whether the trail is drawn.
using UnityEngine;

namespace Ara
{
    public class AraTrail : MonoBehaviour
    {
        public bool emit = true;
    }
}
