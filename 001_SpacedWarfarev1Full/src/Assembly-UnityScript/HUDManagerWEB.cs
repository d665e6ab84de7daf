/*
 * Places screen markers over tagged scene objects. HUDManagerWEB attaches a HUDObject to each
 * object found by targetTags or handed to AddTargetObject. Each frame it checks the object against
 * a distance window, and one of two HUDTargetWEB styles (on-screen or off-screen) computes its
 * screen position, size and area limit. The list is then sorted, and OnGUI draws the first
 * maxItemsToShow entries. HUDTargetWEB.Start must run before its CheckAreas, and the manager's
 * Start makes sure of that.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

/// <summary>
/// Settings and per-frame animation state for one marker style. Position, scale, angle and validity
/// are written into the HUDObject passed in, not kept here.
/// </summary>
[Serializable]
public class HUDTargetWEB
{
	public Texture2D _texture;

	public Vector2 _boundDistance = new Vector2(3f, 25f);

	public Rect[] _availableAreasNormalized;

	public bool _snapToArea;

	public bool _dynamicColors = true;

	public Color _startColor;

	public Color _endColor;

	public bool _scaleByDistance = true;

	public bool _reversedScaling = true;

	public ScaleType _scaleType = ScaleType.Linear;

	public Vector2 _boundScale = new Vector2(0.4f, 0.6f);

	public RotationType _rotationType = RotationType.RotateConstantly;

	public float _rotationSpeed = 180f;

	public Vector2 _boundScaleRotation = new Vector2(0.75f, 1.25f);

	public float _scaleRotationPeriod = 90f;

	public bool _isSniperMode;

	private Rect[] _availableAreas;

	private float _angle;

	private float _rotationScale;

	/// <summary>
	/// Angle of the screen diagonal above the horizontal, in degrees: 800x600 gives atan2(600, 800)
	/// = 36.87.
	/// </summary>
	private float _angleScreenDiagonal;

	public virtual void Start()
	{
		_angleScreenDiagonal = Mathf.Atan2(Screen.height, Screen.width) * Mathf.Rad2Deg;
		// Converts each normalized area to pixels, so an x of 0.25 on an 800-wide screen becomes
		// 200. CheckAreas reads only this pixel copy.
		_availableAreas = new Rect[_availableAreasNormalized.Length];
		for (int i = 0; i < _availableAreasNormalized.Length; i++)
		{
			Rect rect = _availableAreasNormalized[i];
			rect.x *= Screen.width;
			rect.y *= Screen.height;
			rect.width *= Screen.width;
			rect.height *= Screen.height;
			_availableAreas[i] = rect;
		}
	}

	public virtual void Draw(HUDObject @object)
	{
		// Rotates the GUI matrix about the marker centre and leaves it rotated. The manager's
		// OnGUI saves and restores GUI.matrix around each call.
		if (_rotationType == RotationType.FollowTarget)
		{
			GUIUtility.RotateAroundPivot(@object.angle, new Vector2(@object.x, @object.y));
		}
		else if (_rotationType == RotationType.RotateConstantly)
		{
			GUIUtility.RotateAroundPivot(_angle, new Vector2(@object.x, @object.y));
		}
		Color color = GUI.color;
		if (_dynamicColors)
		{
			// Interpolates the tint by where scale lies within _boundScale. Scale 0.5 with bounds
			// (0.4, 0.6) gives the colour halfway between _startColor and _endColor.
			GUI.color = new Color(_startColor.r + (_endColor.r - _startColor.r) * (@object.scale - _boundScale.x) / (_boundScale.y - _boundScale.x), _startColor.g + (_endColor.g - _startColor.g) * (@object.scale - _boundScale.x) / (_boundScale.y - _boundScale.x), _startColor.b + (_endColor.b - _startColor.b) * (@object.scale - _boundScale.x) / (_boundScale.y - _boundScale.x), _startColor.a + (_endColor.a - _startColor.a) * (@object.scale - _boundScale.x) / (_boundScale.y - _boundScale.x));
		}
		// Centres the texture on (x, y), sized by texture size times scale times the pulsing
		// _rotationScale.
		GUI.DrawTexture(new Rect(@object.x - _texture.width * @object.scale * _rotationScale / 2f, @object.y - _texture.height * @object.scale * _rotationScale / 2f, _texture.width * @object.scale * _rotationScale, _texture.height * @object.scale * _rotationScale), _texture, ScaleMode.ScaleToFit, true, 0f);
		GUI.color = color;
	}

	public virtual void Update()
	{
		// Pulses between the two _boundScaleRotation values. With speed 180, period 90 and bounds
		// (0.75, 1.25), PingPong advances 2 units a second over a 0.5 range, so each swing takes
		// 0.25 seconds.
		_rotationScale = _boundScaleRotation.x + Mathf.PingPong(Time.time * _rotationSpeed / _scaleRotationPeriod, _boundScaleRotation.y - _boundScaleRotation.x);
		// The wrap at 36000, a multiple of 360, keeps the value bounded with no visible jump.
		_angle = (_angle + Time.deltaTime * _rotationSpeed) % 36000f;
	}

	public virtual bool CheckAreas(HUDObject @object)
	{
		// With no areas configured, every position is allowed.
		if (_availableAreas.Length == 0)
		{
			return true;
		}
		for (int i = 0; i < _availableAreas.Length; i++)
		{
			if (_availableAreas[i].Contains(new Vector2(@object.x, @object.y)))
			{
				return true;
			}
		}
		// Outside every area, the marker snaps to the closest clamped point over all areas. Only a
		// strictly smaller distance replaces the choice, so ties keep the earlier area.
		if (_snapToArea)
		{
			float minDistance = float.MaxValue;
			float clampedX = 0f;
			float clampedY = 0f;
			float x = @object.x;
			float y = @object.y;
			for (int j = 0; j < _availableAreas.Length; j++)
			{
				clampedX = Mathf.Clamp(x, _availableAreas[j].x, _availableAreas[j].x + _availableAreas[j].width);
				clampedY = Mathf.Clamp(y, _availableAreas[j].y, _availableAreas[j].y + _availableAreas[j].height);
				float distance = Vector2.Distance(new Vector2(clampedX, clampedY), new Vector2(x, y));
				if (!(distance >= minDistance))
				{
					@object.x = clampedX;
					@object.y = clampedY;
					minDistance = distance;
				}
			}
		}
		else
		{
			// Callers ignore the return value, so this valid flag is what stops OnGUI from drawing
			// the marker.
			@object.valid = false;
			return false;
		}
		return true;
	}

	/// <summary>
	/// Turns an angle measured clockwise from screen up into one measured counterclockwise from
	/// screen right, in [0, 360). Inputs 90, 0, -90 and 180 give 0, 90, 180 and 270.
	/// </summary>
	public virtual float GetNormalizedAngle(float angleRotation)
	{
		if (!(angleRotation > 90f))
		{
			return 0f - angleRotation + 90f;
		}
		return 0f - angleRotation + 90f + 360f;
	}

	public virtual void SetTarget(HUDObject @object)
	{
		Vector3 localPosition = Camera.main.transform.InverseTransformPoint(@object.transform.position);
		// Angle around the camera's forward axis from camera-space x and y: 0 is straight up, and
		// positive values lean right.
		float angleRadians = Mathf.Atan2(localPosition.x, localPosition.y);
		@object.angle = angleRadians * Mathf.Rad2Deg;
		Vector3 screenPoint = Camera.main.WorldToScreenPoint(@object.transform.position);
		@object.x = screenPoint.x;
		// Screen points start at the bottom left but GUI coordinates start at the top left, so y
		// is flipped.
		@object.y = Screen.height - screenPoint.y;
		// An off-screen target is pinned to the edge hit by a ray from the screen centre at its
		// normalized angle. The diagonal angle divides the four edges.
		if (!@object.visible)
		{
			float normalizedAngle = GetNormalizedAngle(@object.angle);
			if (normalizedAngle > 360f - _angleScreenDiagonal || !(normalizedAngle >= _angleScreenDiagonal))
			{
				// Right edge: on 800x600, angle 30 gives y = 300 - tan(30) * 400 ≈ 69, and 36.87
				// lands on the top-right corner.
				@object.x = Screen.width;
				@object.y = Screen.height / 2f - Mathf.Tan(normalizedAngle * Mathf.Deg2Rad) * Screen.width / 2f;
			}
			else if (!(normalizedAngle < _angleScreenDiagonal) && !(normalizedAngle > 180f - _angleScreenDiagonal))
			{
				// Top edge: the cotangent shifts x from centre, so angle 90 gives x = 400. The
				// left and bottom cases below mirror these with reversed signs.
				@object.x = Screen.width / 2f + 1f / Mathf.Tan(normalizedAngle * Mathf.Deg2Rad) * Screen.height / 2f;
				@object.y = 0f;
			}
			else if (!(normalizedAngle <= 180f - _angleScreenDiagonal) && !(normalizedAngle >= 180f + _angleScreenDiagonal))
			{
				@object.x = 0f;
				@object.y = Screen.height / 2f + Mathf.Tan(normalizedAngle * Mathf.Deg2Rad) * Screen.width / 2f;
			}
			else if (!(normalizedAngle < 180f + _angleScreenDiagonal) && !(normalizedAngle > 360f - _angleScreenDiagonal))
			{
				@object.x = Screen.width / 2f - 1f / Mathf.Tan(normalizedAngle * Mathf.Deg2Rad) * Screen.height / 2f;
				@object.y = Screen.height;
			}
		}
		if (_scaleByDistance)
		{
			float distance = Vector3.Distance(@object.transform.position, Camera.main.transform.position);
			// Maps camera distance into the bound window: bounds (3, 25) and distance 14 give 0.5.
			// The manager checks the same bounds in IsValid first, so the value lies between 0 and
			// 1.
			float normalizedDistance = (distance - _boundDistance.x) / (_boundDistance.y - _boundDistance.x);
			float scaleFactor = 0f;
			// For 0.5 the curves give 0.5 (Linear), 0.25 (Quadratic), 0.125 (Cubic) and about
			// 0.378 (Exponential). Each maps 0 to 0 and 1 to 1.
			if (_scaleType == ScaleType.Linear)
			{
				scaleFactor = normalizedDistance;
			}
			else if (_scaleType == ScaleType.Quadratic)
			{
				scaleFactor = Mathf.Pow(normalizedDistance, 2f);
			}
			else if (_scaleType == ScaleType.Cubic)
			{
				scaleFactor = Mathf.Pow(normalizedDistance, 3f);
			}
			else if (_scaleType == ScaleType.Exponential)
			{
				scaleFactor = (Mathf.Exp(normalizedDistance) - 1f) / (Mathf.Exp(1f) - 1f);
			}
			scaleFactor *= _boundScale.y - _boundScale.x;
			// Reversed scaling grows the marker with distance from _boundScale.x; otherwise it
			// shrinks from _boundScale.y.
			if (_reversedScaling)
			{
				@object.scale = _boundScale.x + scaleFactor;
			}
			else
			{
				@object.scale = _boundScale.y - scaleFactor;
			}
		}
		else
		{
			@object.scale = _boundScale.x + (_boundScale.y - _boundScale.x) / 2f;
		}
	}
}
/// <summary>
/// Owns the target list and both styles. The static AddTargetObject and RefreshTargetList reach it
/// through GetInstance.
/// </summary>
[Serializable]
public class HUDManagerWEB : MonoBehaviour
{
	[NonSerialized]
	public static HUDManagerWEB instance;

	public string[] targetTags;

	public int maxItemsToShow = 1;

	public HUDTargetWEB targetVisible;

	public HUDTargetWEB targetInvisible;

	private HUDObject[] targetObjects = new HUDObject[0];

	public static HUDManagerWEB GetInstance()
	{
		// Searches the scene on every call and overwrites the static field with the result.
		instance = (FindObjectOfType(typeof(HUDManagerWEB)) as HUDManagerWEB);
		if (instance == null)
		{
			instance = new HUDManagerWEB();
		}
		return instance;
	}

	public static void AddTargetObject(GameObject @object)
	{
		HUDManagerWEB manager = HUDManagerWEB.GetInstance();
		// Grows the array by one: copy out, reallocate, copy back, then append the new HUDObject
		// component.
		HUDObject[] previousObjects = new HUDObject[manager.targetObjects.Length];
		for (int i = 0; i < previousObjects.Length; i++)
		{
			previousObjects[i] = manager.targetObjects[i];
		}
		manager.targetObjects = new HUDObject[manager.targetObjects.Length + 1];
		for (int j = 0; j < previousObjects.Length; j++)
		{
			manager.targetObjects[j] = previousObjects[j];
		}
		manager.targetObjects[previousObjects.Length] = (@object.AddComponent("HUDObject") as HUDObject);
	}

	public static void RefreshTargetList()
	{
		HUDManagerWEB manager = HUDManagerWEB.GetInstance();
		ArrayList arrayList = new ArrayList();
		foreach (HUDObject hudObject in manager.targetObjects)
		{
			// Destroyed components compare equal to null, so this drops entries whose objects were
			// destroyed.
			if (hudObject != null)
			{
				arrayList.Add(hudObject);
			}
		}
		manager.targetObjects = (HUDObject[])(arrayList.ToArray(typeof(HUDObject)));
	}

	public void Start()
	{
		ArrayList arrayList = new ArrayList();
		foreach (string tag in targetTags)
		{
			GameObject[] taggedObjects = GameObject.FindGameObjectsWithTag(tag);
			for (int j = 0; j < taggedObjects.Length; j++)
			{
				arrayList.Add(taggedObjects[j].AddComponent("HUDObject"));
			}
		}
		targetObjects = (HUDObject[])(arrayList.ToArray(typeof(HUDObject)));
		targetVisible.Start();
		targetInvisible.Start();
	}

	public void Update()
	{
		bool hasDestroyedObjects = false;
		foreach (HUDObject hudObject in targetObjects)
		{
			if (hudObject == null)
			{
				hasDestroyedObjects = true;
			}
			else if (hudObject.visible)
			{
				// Records the visibility that chose the style, so OnGUI draws with that same style
				// even if renderer callbacks change visible before then.
				hudObject.visibleOnUpdate = hudObject.visible;
				// IsValid stores its result in valid. Invalid objects keep their old position and
				// are skipped when drawing.
				if (hudObject.IsValid(targetVisible._boundDistance))
				{
					targetVisible.SetTarget(hudObject);
					targetVisible.CheckAreas(hudObject);
				}
			}
			else if (!hudObject.visible)
			{
				hudObject.visibleOnUpdate = hudObject.visible;
				if (hudObject.IsValid(targetInvisible._boundDistance))
				{
					targetInvisible.SetTarget(hudObject);
					targetInvisible.CheckAreas(hudObject);
				}
			}
		}
		if (hasDestroyedObjects)
		{
			// Null entries are removed before sorting so the comparer never receives them.
			RefreshTargetList();
		}
		targetVisible.Update();
		targetInvisible.Update();
		System.Array.Sort<HUDObject>(targetObjects, SortByDistance);
	}

	public void OnGUI()
	{
		// Drawing waits until after frame 2 so that Update has filled in positions.
		for (int i = 0; i < targetObjects.Length && i < maxItemsToShow && Time.frameCount > 2; i++)
		{
			if (!targetObjects[i].valid)
			{
				continue;
			}
			Matrix4x4 matrix = GUI.matrix;
			if (targetObjects[i].visibleOnUpdate)
			{
				targetVisible.Draw(targetObjects[i]);
			}
			else
			{
				targetInvisible.Draw(targetObjects[i]);
			}
			GUI.matrix = matrix;
		}
	}

	public void OnApplicationQuit()
	{
		instance = null;
	}

	public virtual int SortByDistance(HUDObject o1, HUDObject o2)
	{
		// Valid entries sort before invalid ones, on-screen before off-screen, then nearer first,
		// with distances recomputed on each comparison.
		if (o1.valid == o2.valid)
		{
			if (o1.visible == o2.visible)
			{
				float difference = Vector3.Distance(o1.transform.position, Camera.main.transform.position) - Vector3.Distance(o2.transform.position, Camera.main.transform.position);
				if (difference > 0f)
				{
					return 1;
				}
				if (difference < 0f)
				{
					return -1;
				}
				return 0;
			}
			if (!o1.visible)
			{
				return 1;
			}
			return -1;
		}
		if (!o1.valid)
		{
			return 1;
		}
		return -1;
	}

	public virtual UnityScript.Lang.Array GetTargetPositions()
	{
		UnityScript.Lang.Array positions = new UnityScript.Lang.Array();
		for (int i = 0; i < maxItemsToShow && i < targetObjects.Length; i++)
		{
			// The sort puts invalid entries last, so the first one ends the scan. Off-screen
			// entries are skipped but still count toward maxItemsToShow.
			if (!targetObjects[i].valid)
			{
				break;
			}
			if (targetObjects[i].visible)
			{
				positions.push(targetObjects[i].GetPosition());
			}
		}
		return positions;
	}

	public virtual void Main()
	{
	}
}
