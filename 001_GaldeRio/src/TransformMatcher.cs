/*
 * Each LateUpdate copies the chosen parts of Source's transform onto Destination. It runs in
 * LateUpdate so it picks up whatever moved Source during Update.
 */
using UnityEngine;

namespace GaldeRio
{
    public class TransformMatcher : CSharpBehaviour
    {
        public Transform Source;
        public Transform Destination;

        public bool CopyPosition;
        public bool CopyRotation;
        public bool CopyScale;
        /// <summary>
        /// LocalOnly affects only position and rotation. Scale is always copied as localScale.
        /// </summary>
        public bool LocalOnly;

        public void LateUpdate()
        {
            if(this.CopyPosition)
            {
                if(this.LocalOnly)
                {
                    this.Destination.localPosition = this.Source.localPosition;
                }
                else
                {
                    this.Destination.position = this.Source.position;
                }
            }
            if(this.CopyRotation)
            {
                if(this.LocalOnly)
                {
                    this.Destination.localRotation = this.Source.localRotation;
                }
                else
                {
                    this.Destination.rotation = this.Source.rotation;
                }
            }
            if(this.CopyScale)
            {
                this.Destination.localScale = this.Source.localScale;
            }
        }
    }
}
