/*
 * Asset holding the material, textures, speed curve and duration of a scene transition, and it
 * picks one texture at random.
 */
using UnityEngine;

[CreateAssetMenu()]
public class SceneTransitionEffectData : ScriptableObject
{
    public Material TransitionMaterial;
    public Texture2D[] TransitionTextures;
    public AnimationCurve TransitionSpeedCurve = Curves.Linear;
    public float TransitionDuration = 1f;

    public Texture2D GetRandomTexture()
    {
        return TransitionTextures[Random.Range(0, TransitionTextures.Length)];
    }
}
