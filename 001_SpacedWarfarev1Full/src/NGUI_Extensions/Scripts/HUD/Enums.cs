/*
 * Shared enumerations for the HUD scripts; ScaleType and RotationType are the ones the debug panel
 * cycles through.
 */
using System;
[Serializable]
public enum AnroidDeviceScreenSizes
{
	ResolutionUNKNOWN,
	Resolution240x320,
	Resolution240x400,
	Resolution320x480,
	Resolution360x640,
	Resolution480x640,
	Resolution480x800,
	Resolution480x854,
	Resolution600x800,
	Resolution480x1024,
	Resolution540x960,
	Resolution640x960,
	Resolution600x1024,
	Resolution768x1024,
	Resolution720x1280,
	Resolution768x1280,
	Resolution800x1280
}
[Serializable]
public enum AspectRatioExtended
{
	NAN,
	iPhone,
	iPad
}
[Serializable]
public enum ConstraintAxis
{
	X,
	Y,
	Z
}
[Serializable]
public enum MovementTransferOnJump
{
	None,
	InitTransfer,
	PermaTransfer,
	PermaLocked
}
[Serializable]
public enum OutputForceType
{
	Linear,
	Cubic,
	Exponential
}
[Serializable]
public enum RotationAxes
{
	MouseXAndY,
	MouseX,
	MouseY
}
/// <summary>
/// The debug panel steps through these with (value + 1) % 3, so that count must match the number of
/// members.
/// </summary>
[Serializable]
public enum RotationType
{
	NoneRotating,
	FollowTarget,
	RotateConstantly
}
[Serializable]
public enum ScaleModeExtended
{
	NAN,
	ScaleToFit,
	ScaleToFill
}
/// <summary>
/// The debug panel steps through these with (value + 1) % 4, so that count must match the number of
/// members.
/// </summary>
[Serializable]
public enum ScaleType
{
	Linear,
	Quadratic,
	Cubic,
	Exponential
}
