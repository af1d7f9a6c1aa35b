/*
 * Describes an arena for the menus: the scene to load, a preview sprite, and the default gravity
 * and atmosphere density that the options menu shows and Arena applies.
 */
using UnityEngine;

namespace GaldeRio.VirtualRobotRacing
{
    public class ArenaPreview : CSharpBehaviour
    {
        public string SceneName;
        public Sprite PreviewImage;

        public Vector3 Gravity = Vector3.up * -9.81f;
        public float AtmoDensity = 1;
    }
}
