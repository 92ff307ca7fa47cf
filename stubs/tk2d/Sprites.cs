// Stand-in for 2D Toolkit's sprites (tk2dBaseSprite, tk2dSprite, tk2dSlicedSprite, tk2dTiledSprite, tk2dClippedSprite,
// tk2dRadialSprite, tk2dSpriteFromTexture, tk2dTextMesh, tk2dSpriteAnimator), sprite collections (tk2dSpriteCollectionData,
// tk2dSpriteDefinition, tk2dSystem); the plug-in is not available here. Nothing is drawn: a sprite keeps its sprite
// name, colour, scale, sorting order and dimensions, and gives its drawn size to its Renderer (so Renderer.bounds
// works). The game's sprite collections are not in the project: a collection takes each sprite name it is asked for,
// with a nominal size of NOMINAL_SPRITE_SIZE units.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class tk2dSpriteDefinition
{
	public const float NOMINAL_SPRITE_SIZE = 64f;

	public string name;
	public Vector3 size;

	public tk2dSpriteDefinition(string name) : this(name, new Vector3(NOMINAL_SPRITE_SIZE, NOMINAL_SPRITE_SIZE, 0f)) { }
	public tk2dSpriteDefinition(string name, Vector3 size)
	{
		this.name = name;
		this.size = size;
	}

	public Bounds GetBounds() { return new Bounds(Vector3.zero, size); }
	public Bounds GetUntrimmedBounds() { return new Bounds(Vector3.zero, size); }
}

public class tk2dSpriteCollectionData : MonoBehaviour
{
	List<tk2dSpriteDefinition> mDefinitions = new List<tk2dSpriteDefinition>();

	// the collection for the current platform (tk2dSystem.CurrentPlatform): this one
	public tk2dSpriteCollectionData inst { get { return this; } }
	public string spriteCollectionName { get { return name; } }

	public int GetSpriteIdByName(string spriteName)
	{
		int id = mDefinitions.FindIndex(d => d.name == spriteName);
		if (id >= 0) return id;
		mDefinitions.Add(new tk2dSpriteDefinition(spriteName));
		return mDefinitions.Count - 1;
	}

	public tk2dSpriteDefinition GetSpriteDefinition(string spriteName) { return mDefinitions[GetSpriteIdByName(spriteName)]; }
	internal tk2dSpriteDefinition GetSpriteDefinition(int spriteId) { return mDefinitions[spriteId]; }

	// releases what was loaded for the collection: its sprite definitions
	public void UnloadTextures() { mDefinitions.Clear(); }
}

public static class tk2dSystem
{
	public static string CurrentPlatform = "";

	public static T LoadResourceByName<T>(string name) where T : UnityEngine.Object { return Resources.Load<T>(name); }
}

[RequireComponent(typeof(Renderer))]
public class tk2dBaseSprite : MonoBehaviour
{
	tk2dSpriteCollectionData mCollection;
	tk2dSpriteDefinition mDefinition;
	[SerializeField] Color _color = Color.white;
	[SerializeField] Vector3 _scale = Vector3.one;
	[SerializeField] string _spriteName; // the sprite a prefab shows (tk2d keeps its collection and sprite id)

	void Awake() { UpdateRenderer(); }

	public Color color { get { return _color; } set { _color = value; } }
	public Vector3 scale { get { return _scale; } set { _scale = value; UpdateRenderer(); } }

	public int SortingOrder
	{
		get { return GetComponent<Renderer>().sortingOrder; }
		set { GetComponent<Renderer>().sortingOrder = value; }
	}

	public tk2dSpriteDefinition GetCurrentSpriteDef()
	{
		if (mDefinition == null) mDefinition = new tk2dSpriteDefinition(_spriteName ?? "");
		return mDefinition;
	}

	public void SetSprite(string spriteName)
	{
		SetDefinition(mCollection != null ? mCollection.inst.GetSpriteDefinition(spriteName) : new tk2dSpriteDefinition(spriteName));
	}

	public void SetSprite(int spriteId) { SetDefinition(mCollection.inst.GetSpriteDefinition(spriteId)); }

	public void SetSprite(tk2dSpriteCollectionData collection, string spriteName)
	{
		mCollection = collection;
		SetSprite(spriteName);
	}

	public void SetSprite(tk2dSpriteCollectionData collection, int spriteId)
	{
		mCollection = collection;
		SetSprite(spriteId);
	}

	internal void SetDefinition(tk2dSpriteDefinition definition)
	{
		mDefinition = definition;
		UpdateRenderer();
	}

	// the size the sprite is drawn at, before scaling
	protected virtual Vector3 DrawnSize { get { return GetCurrentSpriteDef().size; } }

	protected void UpdateRenderer()
	{
		Renderer r = GetComponent<Renderer>();
		if (r != null) r.localSize = Vector3.Scale(DrawnSize, _scale);
	}
}

public class tk2dSprite : tk2dBaseSprite
{
	public void Build() { UpdateRenderer(); }
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
	[SerializeField] Vector2 _dimensions = new Vector2(50f, 50f);

	public Vector2 dimensions { get { return _dimensions; } set { _dimensions = value; UpdateRenderer(); } }

	protected override Vector3 DrawnSize { get { return _dimensions; } }
}

public class tk2dTiledSprite : tk2dBaseSprite
{
	[SerializeField] Vector2 _dimensions = new Vector2(50f, 50f);

	public Vector2 dimensions { get { return _dimensions; } set { _dimensions = value; UpdateRenderer(); } }

	protected override Vector3 DrawnSize { get { return _dimensions; } }
}

// shows the part of the sprite between clipBottomLeft and clipTopRight (fractions of its size)
public class tk2dClippedSprite : tk2dBaseSprite
{
	[SerializeField] Vector2 _clipBottomLeft = Vector2.zero;
	[SerializeField] Vector2 _clipTopRight = Vector2.one;

	public Vector2 clipTopRight { get { return _clipTopRight; } set { _clipTopRight = value; UpdateRenderer(); } }

	protected override Vector3 DrawnSize
	{
		get
		{
			Vector3 size = GetCurrentSpriteDef().size;
			return new Vector3(size.x * (_clipTopRight.x - _clipBottomLeft.x), size.y * (_clipTopRight.y - _clipBottomLeft.y), size.z);
		}
	}
}

// shows the fraction VisibleAmount (0..1) of the sprite, swept round its centre
public class tk2dRadialSprite : tk2dBaseSprite
{
	[SerializeField] float _visibleAmount = 1f;

	public float VisibleAmount { get { return _visibleAmount; } set { _visibleAmount = Mathf.Clamp01(value); } }
}

[Serializable]
public class tk2dSpriteCollectionSize
{
	public float pixelsPerMeter = 100f;
}

// a sprite made from one texture: ForceBuild gives the sprite the texture's size in units (pixels / pixelsPerMeter)
public class tk2dSpriteFromTexture : MonoBehaviour
{
	public Texture texture;
	public tk2dSpriteCollectionSize spriteCollectionSize = new tk2dSpriteCollectionSize();

	public void ForceBuild()
	{
		tk2dBaseSprite sprite = GetComponent<tk2dBaseSprite>();
		if (sprite == null) sprite = gameObject.AddComponent<tk2dSprite>();
		if (texture == null)
		{
			sprite.SetDefinition(new tk2dSpriteDefinition("", Vector3.zero));
			return;
		}
		float ppm = spriteCollectionSize.pixelsPerMeter;
		sprite.SetDefinition(new tk2dSpriteDefinition(texture.name, new Vector3(texture.width / ppm, texture.height / ppm, 0f)));
	}
}

public class tk2dTextMesh : MonoBehaviour
{
	[SerializeField] Color _color = Color.white;
	[SerializeField] Vector3 _scale = Vector3.one;

	public Color color { get { return _color; } set { _color = value; } }
	public Vector3 scale { get { return _scale; } set { _scale = value; } }
}

public class tk2dSpriteAnimationClip
{
	public const float NOMINAL_FPS = 24f;
	public const int NOMINAL_FRAMES = 12;

	public float fps = NOMINAL_FPS;
	public int frameCount = NOMINAL_FRAMES;
}

// plays its clip (the animation library is not in the project: a nominal clip of half a second) and raises
// AnimationCompleted when the last frame has shown
public class tk2dSpriteAnimator : MonoBehaviour
{
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

	tk2dSpriteAnimationClip mClip = new tk2dSpriteAnimationClip();
	float mClipTime;
	bool mPlaying;

	public void PlayFromFrame(int frame)
	{
		mClipTime = frame / mClip.fps;
		mPlaying = true;
	}

	void Update()
	{
		if (!mPlaying) return;
		mClipTime += Time.deltaTime;
		if (mClipTime < mClip.frameCount / mClip.fps) return;
		mPlaying = false;
		if (AnimationCompleted != null) AnimationCompleted(this, mClip);
	}
}
