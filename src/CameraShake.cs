using UnityEngine;

/// <summary>
/// Holds the camera at a random offset around its resting local position while shake is above zero,
/// then puts it back.
/// </summary>
public class CameraShake : MonoBehaviour
{
	
	public Transform camTransform;
	
	// How long the object should shake for.
	public float shake = 0f;
	
	// Amplitude of the shake. A larger value shakes the camera harder.
	public float shakeAmount = 0.7f;
	public float decreaseFactor = 1.0f;
	
	Vector3 originalPos;
	
	void Awake()
	{
		if (camTransform == null)
		{
			camTransform = GetComponent(typeof(Transform)) as Transform;
		}
	}
	
	void OnEnable()
	{
		// Captured on enable, so the camera always settles back to where it was when the component
		// was enabled.
		originalPos = camTransform.localPosition;
	}
	
	void Update()
	{
		if (shake > 0)
		{
			camTransform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;
			// With decreaseFactor 1, shake = 0.5 lasts about half a second; decreaseFactor 2
			// halves that.
			shake -= Time.deltaTime * decreaseFactor;
		}
		else
		{
			shake = 0f;
			camTransform.localPosition = originalPos;
		}
	}
}
