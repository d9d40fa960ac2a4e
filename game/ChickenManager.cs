/*
 * Keeps shared movement defaults in static fields, plus a per-controller movement state object
 * that starts from them. Reset puts the state back to rest, facing the container's forward, and
 * reloads gravity, speeds and the speed modifier from the statics. Any change made to those
 * statics therefore takes effect at the next reset.
 */
using UnityEngine;

public class ChickenMovementConfig {
	public static float sWalkSpeed = 5;
	public static float sRunSpeed = 15;
	public static float sSpeedModifierMin = 1;
	public static float sSpeedModifierMax = 1.5f;
	
	public static float sGravity = 100;
	public static float sHeight = 1;
	
	public static float sExtraHeight = 2.3f;
	public static float sExtraCoin = 0;
	public static float sClothesDropRate = 0;
	public static float sDoubleJump = 0;
	
	public static float sRocketTime = 6;
}

[System.Serializable]
public class PlatformerControllerMovement
{
	/// <summary>
	/// The runtime state here is NonSerialized, so the Inspector and saved scenes keep only the
	/// tuning fields below.
	/// </summary>
	[System.NonSerialized] public bool speedModifierEnabled = false;
	
	[System.NonSerialized] public float verticalSpeed = 0.0f;
	[System.NonSerialized] public float speed = 0.0f;
	[System.NonSerialized] public bool isMoving = false;
	[System.NonSerialized] public CollisionFlags collisionFlags; 
	[System.NonSerialized] public Vector3 velocity;
	[System.NonSerialized] public float hangTime = 0.0f;
	[System.NonSerialized] public PlatformerController container;
	
	[System.NonSerialized] public Vector3 direction = Vector3.zero;
	[System.NonSerialized] public float walkSpeed = ChickenMovementConfig.sWalkSpeed;
	[System.NonSerialized] public float runSpeed = ChickenMovementConfig.sRunSpeed;
	[System.NonSerialized] public Vector3 inAirVelocity = Vector3.zero;
	[System.NonSerialized] public float speedModifier = ChickenMovementConfig.sSpeedModifierMin;
	
	public float inAirControlAcceleration = 1.0f;
	public float gravity = ChickenMovementConfig.sGravity;
	public float maxFallSpeed = 10.0f;
	public float speedSmoothing = 5.0f;
	public float rotationSmoothing = 10.0f;
	
	
	/// <summary>
	/// container must be set before this call. The speed modifier is passed back to it through
	/// UpdateMoveSpeed at the end.
	/// </summary>
	public void Reset() {
		direction = container.transform.TransformDirection(Vector3.forward);
		verticalSpeed = 0.0f;
		speed = 0.0f;
		inAirVelocity = Vector3.zero;
		isMoving = false;
		
		gravity = ChickenMovementConfig.sGravity;
		speedModifier = ChickenMovementConfig.sSpeedModifierMin;
		walkSpeed = ChickenMovementConfig.sWalkSpeed;
		runSpeed = ChickenMovementConfig.sRunSpeed;
		
		container.UpdateMoveSpeed(speedModifier);
	}
}
