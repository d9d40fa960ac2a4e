/*
 * Plays legacy Animation clips on this object's active descendants to match the state of a
 * PlatformerController on the same object. Start collects and configures the components. Update
 * then cross-fades every frame between win, ledgeFall, run, walk and idle, while the Did methods
 * are event hooks that play the jump, land, cliff-fall and win clips directly.
 */
using UnityEngine;
using System.Collections;

public class PlatformerPlayerAnimation : MonoBehaviour {

	private PlatformerController	controller;
	
	public float walkAnimationSpeedModifier = 2.5f;		
	public float runAnimationSpeedModifier = 1.5f;		
	public float jumpAnimationSpeedModifier = 1.5f;		
	public float jumpLandAnimationSpeedModifier = 1.5f;	
	public float hangTimeUntilFallingAnimation = 1.0f;

	private ArrayList	animationComponents = new ArrayList();

	public void Awake()
	{
		controller = GetComponent<PlatformerController>();
	}

	private void findAnimationComponents(GameObject go)
	{
		foreach(Transform child in go.transform)
		{
			// An inactive child is skipped together with its whole subtree, because the recursion
			// below is bypassed as well.
			if(!child.gameObject.activeSelf) //do not inlcude childrend that are active = faslse.
				continue;

			Animation	animation = child.gameObject.GetComponent<Animation>();
			if(animation != null) 
			{
				// Each found component is stopped, so nothing plays until Update or an event picks
				// a clip.
				animation.Stop();//we will turn off all comonents.
				animationComponents.Add(animation);
			}
			findAnimationComponents(child.gameObject);
		}
	}

	public void ResetAnimations()
	{
		// A new list replaces the old one, so components added or activated since the last call
		// are picked up.
		animationComponents = new ArrayList();
		findAnimationComponents(gameObject);

		foreach(Animation component in animationComponents) 
		{		
			// default wrapmode
			component.wrapMode = WrapMode.Loop;
			
			// Jump clips sit on layer 1, above the default layer 0 used by run, walk and idle, so
			// they override the looping cross-fades while they play.
			int layerIndex = 1;
			
			AnimationState jumpState = component["jump"];
			jumpState.layer = layerIndex;	
			// Speeds are multiplied, not assigned, so each call scales the state's current speed.
			jumpState.speed *= jumpAnimationSpeedModifier;
			jumpState.wrapMode = WrapMode.Once;
			
			AnimationState jumpFallState = component["jumpFall"];
			jumpFallState.layer = layerIndex;	
			// ClampForever holds the last fall frame until DidLand or DidFallCliff stops it.
			jumpFallState.wrapMode = WrapMode.ClampForever;
			
			AnimationState jumpLandState = component["jumpLand"];
			jumpLandState.layer = layerIndex;	
			jumpLandState.speed *= jumpLandAnimationSpeedModifier;
			jumpLandState.wrapMode = WrapMode.Once;
			
			var runAnimState = component["run"];
			runAnimState.speed *= runAnimationSpeedModifier;
			
			var walkAnimState = component["walk"];
			walkAnimState.speed *= walkAnimationSpeedModifier;
		}
	}
	
	public void  Start (){
		ResetAnimations();
	}
	
	public void  Update (){
		foreach(Animation component in animationComponents) 
		{		
			// Win and FallCliff take priority over movement, and continue skips the movement
			// choice for this component.
			if(controller.GetStatus() == CharacterStatus.Win){
				component.CrossFade("win");
				continue;
			}

			if(controller.GetStatus() == CharacterStatus.FallCliff){
				component.CrossFade("ledgeFall");
				continue;
			}

			if (controller.IsMoving ()) {
				if(controller.IsRunButtonHold())
					component.CrossFade("run");
				else
					component.CrossFade("walk");
			} else {
				component.CrossFade("idle", 0.5f);
			}
		}
	}

	public void  ResetMovement (){
		foreach(Animation component in animationComponents) 
		{
			component.Stop();
			component.CrossFade("idle", 0.5f);
		}
	}

	public void DidJump() {
		foreach(Animation component in animationComponents) 
		{
			component.Play("jump");
			// jumpFall starts once jump finishes, then holds its last frame.
			component.PlayQueued("jumpFall");
		}
	}
	
	public void DidLand() {
		foreach(Animation component in animationComponents) 
		{
			component.Stop("jumpFall"); // stop falling animation if already playing
			
			component.Play("jumpLand");
			// Blending jumpLand toward weight 0 lets it fade out rather than keep covering the
			// base-layer clip.
			component.Blend("jumpLand", 0.0f);
		}
	}

	public void DidFallCliff() {
		foreach(Animation component in animationComponents)
		{
			component.Stop("jumpFall"); // stop falling animation if already playing

			component.Play ("ledgeFall");
			component.Blend("ledgeFall");
		}
	}

	public void DidWin() {
		foreach(Animation component in animationComponents)
		{
			component.Stop(); // stop all animations
			
			component.Play ("jump");
			component.Blend("jump");
		}
	}

	public void SetWalkAnimSpeedFactor(float factor)
	{
		float orignalSpeedModifier = walkAnimationSpeedModifier;
		// Example: modifier 2.5 and factor 2 give 5, so each walk state's speed is multiplied by 5
		// / 2.5 = 2, and a later factor of 1 divides it back.
		walkAnimationSpeedModifier = 2.5f * factor;
		foreach(Animation component in animationComponents) 
		{
			var walkAnimState = component["walk"];
			walkAnimState.speed *= walkAnimationSpeedModifier/orignalSpeedModifier ;
		}
	}
	
	public void SetRunAnimSpeedFactor(float factor)
	{
		float orignalSpeedModifier = runAnimationSpeedModifier;
		runAnimationSpeedModifier = 1.5f * factor;
		foreach(Animation component in animationComponents) 
		{
			var runAnimState = component["run"];
			runAnimState.speed *= runAnimationSpeedModifier/orignalSpeedModifier ;
		}
	}

	public void StartStopAnimation(bool start)
	{
		foreach(Animation component in animationComponents) 
		{
			// Disabling the components pauses them without stopping or resetting their states.
			component.enabled = start;
		}
	}
}
