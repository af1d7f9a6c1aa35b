using UnityEngine;
using UnityEngine.UI;

namespace GaldeRio.VirtualRobotRacing
{
    /// <summary>
    /// Sets a text field to the current game version.
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class VersionText : CSharpBehaviour
    {
        public void Start()
        {
            // RequireComponent guarantees a Text exists on the same object.
            gameObject.GetComponent<Text>().text = "v" + Application.version;
        }
    }
}
