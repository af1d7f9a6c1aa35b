/*
 * Removes its own GameObject in Start, so the object lasts only until its first frame.
 */
using UnityEngine;

namespace GaldeRio
{
    public class DestroyOnLoad : CSharpBehaviour
    {
        public void Start()
        {
            Destroy(this.gameObject);
        }
    }
}
