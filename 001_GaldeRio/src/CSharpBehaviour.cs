/*
 * Base class for the game's behaviours. It gives each subclass the shared GameSession and supplies
 * ICSharpBehaviour's transform and gameObject from MonoBehaviour.
 */
using UnityEngine;

namespace GaldeRio
{
    public abstract class CSharpBehaviour : MonoBehaviour, ICSharpBehaviour
    {
        public GameSession session
        {
            get
            {
                return GameSession.Session;
            }
        }

        Transform ICSharpBehaviour.transform => base.transform;
        GameObject ICSharpBehaviour.gameObject => base.gameObject;
    }
}
