/*
 * Keeps one loaded tk2d sprite collection per SpriteCollectionType, loading it by resource name
 * and pairing it with an invisible placeholder sprite under one holder object. Loading adds a type
 * to both dictionaries and unloading removes it from both, so the collection dictionary alone
 * decides whether a type counts as loaded. UnloadAll runs every type through the same single-type
 * unload path.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpriteCollectionManager : PersistentSingleton<SpriteCollectionManager>
{
	/// <summary>
	/// Loaded collections by type; a type is added only after its resource has loaded.
	/// </summary>
	private Dictionary<SpriteCollectionType, tk2dSpriteCollectionData> mSpriteCollections;
	/// <summary>
	/// Placeholder sprite per loaded type, added in the same call that fills mSpriteCollections and
	/// removed along with it on unload.
	/// </summary>
	private Dictionary<SpriteCollectionType, tk2dSprite> mPlaceholderSprites;
	private GameObject mPlaceholderSpriteParent;


	public override void Awake()
	{
		base.Awake();
		mSpriteCollections = new Dictionary<SpriteCollectionType, tk2dSpriteCollectionData>();
		mPlaceholderSprites = new Dictionary<SpriteCollectionType, tk2dSprite>();
		// Every placeholder created later is parented under this object, which is itself a child
		// of this manager's transform.
		mPlaceholderSpriteParent = new GameObject("PlaceholderSprites");
		mPlaceholderSpriteParent.transform.parent = transform;
	}


	public tk2dSpriteCollectionData LoadSpriteCollection(SpriteCollectionType spriteCollectionType, string spriteCollectionResourceNameToLoad,
															string placeholderSpriteNameToShowOffscreen, string placeholderSpriteSortingLayerName, string unityLayerName = "2dUi")
	{
		// A second load for the same type returns null instead of replacing the entry, so callers
		// must unload first.
		if(mSpriteCollections.ContainsKey(spriteCollectionType))
		{
			Debug.LogError("SpriteCollectionManager tried to load sprite collection {0} of type SpriteCollectionManager.{1} but it is already loaded", spriteCollectionResourceNameToLoad, spriteCollectionType);
			return null;
		}

		tk2dSpriteCollectionData loadedSpriteCollection = tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData>(spriteCollectionResourceNameToLoad);

		if(loadedSpriteCollection == null)
		{
			Debug.LogError("SpriteCollectionManager could not load sprite collection {0} of type SpriteCollectionManager.{1}", spriteCollectionResourceNameToLoad, spriteCollectionType);
			return null;
		}

		mSpriteCollections.Add(spriteCollectionType, loadedSpriteCollection);

		//Create a placholder sprite from the collection to keep it in memory
		GameObject placholderSpriteGameObject = new GameObject(string.Format("Placeholder{0}", spriteCollectionType.ToString()));
		placholderSpriteGameObject.transform.parent = mPlaceholderSpriteParent.transform;
		
		tk2dSprite placholderSprite = placholderSpriteGameObject.AddComponent<tk2dSprite>();
		// The placeholder draws the named sprite from the new collection, and setting alpha to 0
		// below hides it while it still refers to the collection.
		placholderSprite.SetSprite(loadedSpriteCollection, placeholderSpriteNameToShowOffscreen);
		placholderSprite.Build();
		placholderSprite.SetAlpha(0f);
		placholderSprite.GetComponent<Renderer>().sortingLayerName = placeholderSpriteSortingLayerName;
		
		placholderSpriteGameObject.layer = LayerMask.NameToLayer(unityLayerName);

		mPlaceholderSprites.Add(spriteCollectionType, placholderSprite);
        return loadedSpriteCollection;
	}


	public void UnloadSpriteCollection(SpriteCollectionType spriteCollectionType)
	{
		if(mSpriteCollections.ContainsKey(spriteCollectionType) == false)
		{
			Debug.LogError("SpriteCollectionManager could not unload sprite collection of type SpriteCollectionManager.{0} because it hasn't been loaded", spriteCollectionType);
			return;
		}

		// Indexing both dictionaries directly relies on a successful load having added the type to
		// both.
		tk2dSpriteCollectionData spriteCollection = mSpriteCollections[spriteCollectionType];
		tk2dSprite placeholderSprite = mPlaceholderSprites[spriteCollectionType];
		if(placeholderSprite != null) Destroy(placeholderSprite.gameObject);
		mPlaceholderSprites.Remove(spriteCollectionType);
		mSpriteCollections.Remove(spriteCollectionType);

		// Textures are released after the entries are removed, so by this point
		// GetSpriteCollection already treats the type as not loaded.
		spriteCollection.UnloadTextures();
	}


	public void UnloadAll()
	{
		// The keys are copied into a new list first because UnloadSpriteCollection removes
		// entries, and changing a Dictionary while enumerating its keys throws.
		foreach(SpriteCollectionType spriteCollectionType in new List<SpriteCollectionType>(mSpriteCollections.Keys))
		{
			UnloadSpriteCollection(spriteCollectionType);
		}
	}


	/// <summary>
	/// Logs an error and returns null for a type that is not loaded;
	/// SpriteCollectionCurrentlyLoaded tests the same thing without logging.
	/// </summary>
	public tk2dSpriteCollectionData GetSpriteCollection(SpriteCollectionType spriteCollectionType)
	{
		if(mSpriteCollections.ContainsKey(spriteCollectionType) == false)
		{
			Debug.LogError("SpriteCollectionManager could not get sprite collection of type SpriteCollectionManager.{0} because it hasn't been loaded", spriteCollectionType);
			return null;
		}

		return mSpriteCollections[spriteCollectionType];
	}


	public bool SpriteCollectionCurrentlyLoaded(SpriteCollectionType spriteCollectionType)
	{
		return mSpriteCollections.ContainsKey(spriteCollectionType);
	}
}
