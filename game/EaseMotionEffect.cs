/*
 * Maps a normalized time t to a progress value using an easing style chosen by integer code.
 * Interpolate clamps t at both ends and dispatches to the public curve helpers, passing fixed
 * start and distance arguments and, for Elastic, fixed amplitude and period. Jump is a separate
 * parabola meant for vertical offsets over the same 0 to 1 time range.
 */
using System;
using UnityEngine;

public class EaseMotionEffect
{
	/// <summary>
	/// Left at the default 0, which is the code Interpolate tests for linear easing; the style
	/// codes are mutable statics, so reassigning one changes dispatch.
	/// </summary>
	public static int Linear;
	public static int Bilinear = 1;
	public static int Cubic = 2;
	public static int Elastic = 3;
	public static int Bounce = 4;
	public static int BackAndForth = 5;
	
	//-----------------------------------------------------------------
	// t - timeInterval
	// b - start position 
	// c - target distance
	public static float Interpolate(float t, int style, float[] param)
	{
		// Every style is clamped to 0 at t <= 0 and 1 at t >= 1, except BackAndForth, which is back
		// at 0 at t >= 1.
		if(t <= 0.0f) { return 0.0f; }
		if(t >= 1.0f) { return style == BackAndForth ? 0.0f : 1.0f; }
		
		if(style == Linear) { return t; }
		
		// Only Bilinear reads param, and only param[0]; the other styles never touch it, so they
		// accept null.
		if(style == Bilinear) { return EaseBilinear(t, 0.0f, 1.0f, param[0]); }
		if(style == Elastic) { return EaseOutElastic(t, 0.0f, 1.0f, 1.0f, 0.5f); }
		if(style == Bounce) { return EaseOutBounce(t, 0.0f, 1.0f); }
		
		if(style == BackAndForth) 
		{
			// A triangle: t 0.25 gives 0.5, t 0.5 peaks at 1, and t 0.75 falls back to 0.5.
			if(t <= 0.5f) { return t * 2.0f; }
			return 1.0f - (t - 0.5f) * 2.0f;
		}
		
		// Any style code without a branch above yields 0 for t strictly between 0 and 1.
		return 0.0f;
	}
	
	public static float EaseBilinear(float t, float b, float c, float v)
	{
		// Acceleration chosen so the curve starts with speed v and reaches 1 at t = 1 for any v,
		// since v + 0.5 * 2(1 - v) = 1; with v = 0.5 and t = 0.5 this gives 0.25 + 0.125 = 0.375.
		float a = 2 * (1 - v);
		
		float change = v * t + 0.5f * a * t * t;
		return change;
	}
		
	public static float EaseOutElastic(float t, float b, float c, float a, float p)
	{
		if (t <= 0) return b;  
		if (t >= 1) return b + c;
		if (p == 0f) p = 0.3f; 
	
		if (c < 0) a = -a;
		else if(c == 0) a = 0f;
		
		float s = p / 4;
	
		return (float)(a * (1 - System.Math.Sqrt(1 - (t - 1) * (t - 1))) * System.Math.Sin((t - s) * (2.0 * System.Math.PI) / p) + c + b);
	}
	
	public static float EaseOutBounce(float t, float b, float c)
	{
		if(t <= 0.0f) { return b; }
		if(t >= 1.0f) { return b + c; }
		
		// Four parabolic arcs split at 1/2.75, 2/2.75 and 2.5/2.75; t = 0.5 falls in the second
		// arc, shifts to about -0.0455, and gives c * (7.5625 * 0.00207 + 0.75), about 0.766c,
		// plus b.
		if (t < (1 / 2.75D)) return c * 7.5625f * t * t + b;
        if (t < (2 / 2.75D)) return c * (7.5625f * (t -= (float)(1.5 / 2.75D)) * t + 0.75f) + b;
        if (t < (2.5 / 2.75D)) return c * (7.5625f * (t -= (float)(2.25 / 2.75D)) * t + 0.9375f) + b;
        return c * (7.5625f * (t -= (float)(2.625 / 2.75D)) * t + .984375f) + b;
	}
	
	// normally used for sprite jumping up/down
	
	public static float Jump(float t, float speed, float gravity)
	{
		if(t <= 0.0f) { return 0.0f; }
		if(t >= 1.0f) { return 0.0f; }
		
		// With speed 4 and gravity -8, t = 0.5 gives 2 - 1 = 1 and t = 1 gives 0, so the curve
		// meets the clamp at t = 1 only when gravity is -2 * speed.
		return speed * t + 0.5f * gravity * t * t;
		
	}
};
