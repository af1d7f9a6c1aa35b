/*
 * Declares what a behaviour exposes: its transform, game object and session.
 */
namespace GaldeRio
{
    public interface ICSharpBehaviour
    {
        UnityEngine.Transform transform { get; }
        UnityEngine.GameObject gameObject { get; }

        GameSession session { get; }
    }
}
