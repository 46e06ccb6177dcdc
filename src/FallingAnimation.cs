/*
 * After Create places it, moves its object up by JumpForce each frame and fades it to transparent,
 * destroying it when the fade completes.
 */
using UnityEngine;

public class FallingAnimation : MonoBehaviour
{
    public float JumpForce;
    
    private float time;
    private Transform transform;
    private float sideMotion;
    
    public void Create(Vector3 position)
    {
        transform = base.transform;
        transform.position = position;
        sideMotion = 1 - UnityEngine.Random.Range(0f, 2f);
    }

    private void Update()
    {
        time += Time.deltaTime;
        transform.position += Vector3.up * JumpForce;
        LeanTween.alpha(gameObject, 0, 0.6f).setOnComplete(() => Destroy(gameObject));
    }
}
