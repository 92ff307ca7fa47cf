/*
 * Loads the game's definition tables from a binary resource and caches derived values on each
 * definition. It then serves the definitions by index or as whole lists, and it can rebuild that
 * binary from a spreadsheet XML export. On Awake, Load deserializes a DefData object from the
 * Defs/def_data TextAsset, and FinalInit calls CacheValues on the definitions in each list.
 * ParseXmlDefData reads every worksheet of the XML, turns the first row into a column-to-property
 * map and each later row into a Def object built from the worksheet name, and files it through
 * AddDef. When the document's MD5 differs from the stored hash, it writes the binary and the new
 * hash; every getter reads mDefData, so a load or parse must run first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Runtime.Serialization.Formatters.Binary;

[Serializable]
public class DefDataManager : PersistentSingleton< DefDataManager >
{
	#region constants
	/// <summary>
	/// Editor-side folder that SaveToFile writes into. LoadFromFile reaches the same file through
	/// Resources, whose paths are relative to a Resources folder and leave out the extension, so
	/// Defs/def_data there maps to this folder plus BINARY_FILE_NAME.
	/// </summary>
	private const string BINARY_FILE_PATH = "Assets/Resources/Defs/";

	private const string BINARY_FILE_NAME = "def_data";
	
	/// <summary>
	/// Unity imports a .bytes file as a TextAsset, which is what lets LoadFromFile read the raw
	/// serialized bytes back through textAsset.bytes.
	/// </summary>
	private const string BINARY_FILE_EXTENSION = "bytes";
	
	/// <summary>
	/// Every element and attribute lookup in ParseXmlDefData is qualified with this namespace; an
	/// unqualified name such as Workbook would match nothing in the spreadsheet document.
	/// </summary>
	private const string DOC_NAMESPACE = "urn:schemas-microsoft-com:office:spreadsheet";	// Spreadsheet XML doc namespace
	#endregion

	#region variables
	/// <summary>
	/// Read only by LogDetails, where it gates the header-row branch.
	/// </summary>
	private bool mVerboseLogging = false;
	
	/// <summary>
	/// Load returns early when this is true unless forceLoad is passed.
	/// </summary>
	private bool mDataLoadedOnce = false;

	/// <summary>
	/// Holds every definition list. It is replaced as a whole by LoadFromFile or by
	/// ParseXmlDefData, and all getters and CacheDefValues read through it, so it must be set
	/// before any of them are called.
	/// </summary>
	private DefData mDefData;
	#endregion

	#region constructors
	#endregion
	
	#region properties
	#endregion

	#region MonoBehaviour methods
	/// <summary>
	/// The base Awake runs first, then Load, so the definitions are available once this component
	/// has finished Awake.
	/// </summary>
	public override void Awake()
	{
		base.Awake();

		Load();
	}
	#endregion
	
	#region public methods
	// Loads def data from .bytes file if it exists in resources
	private void Load( bool forceLoad = false, bool enableLogging = true )
	{
		// With forceLoad false, a load that has already been marked done is skipped.
		if ( mDataLoadedOnce && forceLoad == false )
			return; //don't bother

		bool runAudits = false;

		// If the resource is missing, the method logs and returns before FinalInit, so mDefData
		// keeps whatever it held and no values are cached.
		if ( !LoadFromFile() )
		{
			Debug.LogError( "DefData file {0} not found", fileNameAndPath );
			return;
		}
		
		// Caching must follow a successful deserialize, because it walks the lists inside the
		// freshly loaded mDefData.
		FinalInit();

		if ( runAudits == true )
			RunAudits();
	}
	
	private void RunAudits()
	{

	}
	#endregion
	
	#region private methods
	// Loads from binary file
	private bool LoadFromFile()
	{
		// The path is relative to a Resources folder and has no extension. The as-cast gives null
		// both when no asset exists and when the asset is not a TextAsset.
		TextAsset textAsset = Resources.Load( string.Format("Defs/{0}", BINARY_FILE_NAME) ) as TextAsset;

		if ( textAsset == null)
		{
			Debug.LogError("DefDataManager could not load def data from file {0}", BINARY_FILE_NAME);
			return false;
		}
	
		// The whole asset is wrapped in memory, and BinaryFormatter rebuilds the DefData object
		// graph from it. The Def classes must therefore stay serializable and match the layout
		// SaveToFile wrote.
		Stream stream = new MemoryStream(textAsset.bytes);
		
		BinaryFormatter bf = new BinaryFormatter();
		
		mDefData = (DefData) bf.Deserialize(stream);
		
		stream.Close();
	
		
		return true;
	}
	
	private void SaveToFile()
	{
		BinaryFormatter bf = new BinaryFormatter();
		
		// File.Create replaces any existing file at the relative path, resolved against the
		// process working directory. That is the same asset LoadFromFile later reads through
		// Resources.
		FileStream file = File.Create( fileNameAndPath );
		
		bf.Serialize( file, mDefData );
		
		file.Close();
	}
	
	// Gets file name and path
	private string fileNameAndPath
	{
		// Yields Assets/Resources/Defs/def_data.bytes.
		get { return string.Format("{0}{1}.{2}", BINARY_FILE_PATH, BINARY_FILE_NAME, BINARY_FILE_EXTENSION); }
	}
	
	private void FinalInit()
	{
		CacheDefValues();
	}
	
	// go through all the defs and cache their known values to save on per value lookup
	public void CacheDefValues()
	{
		// Each definition computes its cached values once here instead of on every lookup. A new
		// definition list needs a loop here, a branch in AddDef and getters, or its entries are
		// never cached or reachable.
		foreach ( DefPlayerStatType defType in mDefData.playerStatTypeList )
		{
			defType.CacheValues();
		}
		
		foreach ( DefStatCategory defType in mDefData.statCategoryList )
		{
			defType.CacheValues();
		}

		foreach ( DefAchievement defType in mDefData.achievementList )
		{
			defType.CacheValues();
		}

		foreach ( DefGameStatType defType in mDefData.gameStatTypeList )
		{
			defType.CacheValues();
		}

		foreach ( DefHero defType in mDefData.heroList )
		{
			defType.CacheValues();
		}

		foreach ( DefHeroSkill defType in mDefData.heroSkillList )
		{
			defType.CacheValues();
		}

		foreach ( DefDigger defType in mDefData.diggerList )
		{
			defType.CacheValues();
		}

		foreach ( DefDiggerUpgrade defType in mDefData.diggerUpgradeList )
		{
			defType.CacheValues();
		}

		foreach ( DefItemDrop defType in mDefData.itemDropList )
		{
			defType.CacheValues();
		}

		foreach ( DefBuilding defType in mDefData.buildingList )
		{
			defType.CacheValues();
		}

		foreach ( DefCashStoreItem defType in mDefData.cashStoreItemList )
		{
			defType.CacheValues();
		}

		foreach ( DefDiamondBoost defType in mDefData.diamondBoostItemList )
		{
			defType.CacheValues();
		}

		foreach ( DefAdOffer defType in mDefData.adOfferList )
		{
			defType.CacheValues();
		}

		foreach ( DefAdReward defType in mDefData.adRewardList )
		{
			defType.CacheValues();
		}

		foreach ( DefArtifact defType in mDefData.artifactList )
		{
			defType.CacheValues();
		}

		foreach ( DefPlanet defType in mDefData.planetList )
		{
			defType.CacheValues();
		}

		foreach ( DefPlanetRegion defType in mDefData.planetRegionList )
		{
			defType.CacheValues();
		}

		foreach ( DefBoss defType in mDefData.bossList )
		{
			defType.CacheValues();
		}

		foreach ( DefLunarUpgrade defType in mDefData.lunarUpgradeList )
		{
			defType.CacheValues();
		}
	}
	#endregion

	#region properties
	public DefPlayerStatType GetPlayerStatTypeDef( int defId )
	{
		// Ids are list positions, because AddDef appends definitions in spreadsheet row order, so
		// the first data row is id 0. An id at or past the end logs and returns null; for example,
		// with 5 entries, id 5 returns null and id 4 returns the last one.
		if ( defId >= mDefData.playerStatTypeList.Count )
		{
			Debug.LogError("DefDataManager.GetPlayerStatTypeDef - no def found with DefId {0}", defId);
			
			return null;
		}
		
		return mDefData.playerStatTypeList[defId];
	}
	
	/// <summary>
	/// Same position-based id rule as GetPlayerStatTypeDef, applied to the stat category list.
	/// </summary>
	public DefStatCategory GetStatCategoryDef( int defId )
	{
		if ( defId >= mDefData.statCategoryList.Count )
		{
			Debug.LogError("DefDataManager.GetStatCategoryDef - no def found with DefId {0}", defId);
			
			return null;
		}
		
		return mDefData.statCategoryList[defId];
	}

	public DefAchievement GetAchievementDef( int defId )
	{
		if ( defId >= mDefData.achievementList.Count )
		{
			Debug.LogError("DefDataManager.GetAchievementDef - no def found with DefId {0}", defId);

			return null;
		}
		
		return mDefData.achievementList[defId];
	}

	public DefGameStatType GetGameStatTypeDef( int defId )
	{
		if ( defId >= mDefData.gameStatTypeList.Count )
		{
			Debug.LogError("DefDataManager.GetGameStatTypeDef - no def found with DefId {0}", defId);

			return null;
		}
		
		return mDefData.gameStatTypeList[defId];
	}

	/// <summary>
	/// Hero ids follow the row order of the hero worksheet, so reordering rows in the spreadsheet
	/// changes which hero each id returns.
	/// </summary>
	public DefHero GetHeroDef( int defId )
	{
		if ( defId >= mDefData.heroList.Count )
		{
			Debug.LogError("DefDataManager.GetHeroDef - no def found with DefId {0}", defId);

			return null;
		}
		
		return mDefData.heroList[defId];
	}

	public DefHeroSkill GetHeroSkillDef( int defId )
	{
		if ( defId >= mDefData.heroSkillList.Count )
		{
			Debug.LogError("DefDataManager.GetHeroSkillDef - no def found with DefId {0}", defId);

			return null;
		}
		
		return mDefData.heroSkillList[defId];
	}

	public DefDigger GetDiggerDef( int defId )
	{
		if ( defId >= mDefData.diggerList.Count )
		{
			Debug.LogError("DefDataManager.GetDiggerDef - no def found with DefId {0}", defId);

			return null;
		}
		
		return mDefData.diggerList[defId];
	}

	public DefDiggerUpgrade GetDiggerUpgradeDef( int defId )
	{
		if ( defId >= mDefData.diggerUpgradeList.Count )
		{
			Debug.LogError("DefDataManager.GetDiggerUpgradeDef - no def found with DefId {0}", defId);

			return null;
		}
		
		return mDefData.diggerUpgradeList[defId];
	}

	public DefItemDrop GetItemDropDef( int defId )
	{
		if ( defId >= mDefData.itemDropList.Count )
		{
			Debug.LogError("DefDataManager.GetItemDropDef - no def found with DefId {0}", defId);

			return null;
		}
		
		return mDefData.itemDropList[defId];
	}

	public DefBuilding GetBuildingDef( int defId )
	{
		if ( defId >= mDefData.buildingList.Count )
		{
			Debug.LogError("DefDataManager.GetBuildingDef - no def found with DefId {0}", defId);

			return null;
		}
		
		return mDefData.buildingList[defId];
	}

	public DefCashStoreItem GetCashStoreItemDef( int defId )
	{
		if ( defId >= mDefData.cashStoreItemList.Count )
		{
			Debug.LogError("DefDataManager.GetCashStoreItemDef - no def found with DefId {0}", defId);

			return null;
		}
		
		return mDefData.cashStoreItemList[defId];
	}

	public DefDiamondBoost GetDiamondBoostDef( int defId )
	{
		if ( defId >= mDefData.diamondBoostItemList.Count )
		{
			Debug.LogError("DefDataManager.GetDiamondBoostDef - no def found with DefId {0}", defId);

			return null;
		}
		
		return mDefData.diamondBoostItemList[defId];
	}

	public DefAdOffer GetAdOfferDef( int defId )
	{
		if ( defId >= mDefData.adOfferList.Count )
		{
			Debug.LogError("DefDataManager.GetAdOfferDef - no def found with DefId {0}", defId);

			return null;
		}
		
		return mDefData.adOfferList[defId];
	}

	public DefAdReward GetAdRewardDef( int defId )
	{
		if ( defId >= mDefData.adRewardList.Count )
		{
			Debug.LogError("DefDataManager.GetAdRewardDef - no def found with DefId {0}", defId);

			return null;
		}
		
		return mDefData.adRewardList[defId];
	}

	public DefArtifact GetArtifactDef( int defId )
	{
		if ( defId >= mDefData.artifactList.Count )
		{
			Debug.LogError("DefDataManager.GetArtifactDef - no def found with DefId {0}", defId);

			return null;
		}
		
		return mDefData.artifactList[defId];
	}

	public DefPlanet GetPlanetDef( int defId )
	{
		if ( defId >= mDefData.planetList.Count )
		{
			Debug.LogError("DefDataManager.GetPlanetDef - no def found with DefId {0}", defId);

			return null;
		}
		
		return mDefData.planetList[defId];
	}

	public DefPlanetRegion GetPlanetRegionDef( int defId )
	{
		if ( defId >= mDefData.planetRegionList.Count )
		{
			Debug.LogError("DefDataManager.GetPlanetRegionDef - no def found with DefId {0}", defId);

			return null;
		}
		
		return mDefData.planetRegionList[defId];
	}

	public DefBoss GetBossDef( int defId )
	{
		if ( defId >= mDefData.bossList.Count )
		{
			Debug.LogError("DefDataManager.GetBossDef - no def found with DefId {0}", defId);

			return null;
		}
		
		return mDefData.bossList[defId];
	}

	public DefLunarUpgrade GetLunarUpgradeDef( int defId )
	{
		if ( defId >= mDefData.lunarUpgradeList.Count )
		{
			Debug.LogError("DefDataManager.GetLunarUpgradeDef - no def found with DefId {0}", defId);

			return null;
		}
		
		return mDefData.lunarUpgradeList[defId];
	}
	
	/// <summary>
	/// Returns the list that mDefData holds for this type; its Count is the bound used by the
	/// matching single-def getter.
	/// </summary>
	public List<DefPlayerStatType> GetPlayerStatTypeDefs()
	{
		return mDefData.playerStatTypeList;
	}
	
	public List<DefStatCategory> GetStatCategoryDefs()
	{
		return mDefData.statCategoryList;
	}
	
	public List<DefAchievement> GetAchievementDefs()
	{
		return mDefData.achievementList;
	}

	public List<DefGameStatType> GetGameStatTypeDefs()
	{
		return mDefData.gameStatTypeList;
	}

	public List<DefHero> GetHeroDefs()
	{
		return mDefData.heroList;
	}

	public List<DefHeroSkill> GetHeroSkillDefs()
	{
		return mDefData.heroSkillList;
	}
	
	public List<DefDigger> GetDiggerDefs()
	{
		return mDefData.diggerList;
	}

	public List<DefDiggerUpgrade> GetDiggerUpgradeDefs()
	{
		return mDefData.diggerUpgradeList;
	}

	public List<DefItemDrop> GetItemDropDefs()
	{
		return mDefData.itemDropList;
	}

	public List<DefBuilding> GetBuildingDefs()
	{
		return mDefData.buildingList;
	}

	public List<DefCashStoreItem> GetCashStoreItemDefs()
	{
		return mDefData.cashStoreItemList;
	}

	public List<DefDiamondBoost> GetDiamondBoostDefs()
	{
		return mDefData.diamondBoostItemList;
	}

	public List<DefAdOffer> GetAdOfferDefs()
	{
		return mDefData.adOfferList;
	}

	public List<DefAdReward> GetAdRewardDefs()
	{
		return mDefData.adRewardList;
	}

	public List<DefArtifact> GetArtifactDefs()
	{
		return mDefData.artifactList;
	}

	public List<DefPlanet> GetPlanetDefs()
	{
		return mDefData.planetList;
	}

	public List<DefPlanetRegion> GetPlanetRegionDefs()
	{
		return mDefData.planetRegionList;
	}

	public List<DefBoss> GetBossDefs()
	{
		return mDefData.bossList;
	}

	public List<DefLunarUpgrade> GetLunarUpgradeDefs()
	{
		return mDefData.lunarUpgradeList;
	}

	/// <summary>
	/// Recomputed on every read by summing achievementPoints over all achievement definitions, so
	/// the cost grows with the list. For example, definitions worth 10, 20 and 30 points give 60,
	/// and an empty list gives 0.
	/// </summary>
	public int totalAchievementPointsAvailable
	{
		get
		{
			int totalPoints = 0;
		
			foreach ( DefAchievement def in GetAchievementDefs() )
			{
				totalPoints += def.achievementPoints;
			}
			
			return totalPoints;
		}
	}

	#endregion
	
	// methods for parsing the excel doc for def data = "defdata.xml" in published directory
	#region xml parser methods
	public void ParseXmlDefData( bool enableLogging = true )
	{		
		// Both paths sit under Application.dataPath, which is the project's Assets folder in the
		// editor. This parse therefore reads the source spreadsheet export, not the built
		// Resources asset.
		string inputFileNameAndPath = string.Format( "{0}{1}", Application.dataPath, "/Game/Defs/DefData/defdata.xml" );
		string md5FileNameAndPath = string.Format( "{0}{1}", Application.dataPath, "/Game/Defs/DefData/defdata_md5.txt" );

		string docText = Helpers.GetFileContents( inputFileNameAndPath );
		// The hash covers the whole document text, so any edit, even one that only changes
		// whitespace, counts as a change.
		string newDocMD5 = Helpers.CalculateMD5( docText );
		
		bool updateDefBinaries = true;
		// check md5
		// if md5 is not different, then we can skip parsing
		string origDocMD5 = Helpers.GetFileContents( md5FileNameAndPath );
		// A null result here, such as when no hash has been stored yet, leaves updateDefBinaries
		// true, so the binary and hash get written.
		if ( origDocMD5 != null )
		{
			// Trim strips the line ending that WriteLine appended when this hash was saved, so an
			// unchanged document compares equal.
			if ( newDocMD5.Equals( origDocMD5.Trim() ) )
				updateDefBinaries = false;
		}
		
		// The document is parsed and mDefData rebuilt even when the hashes match. The hash only
		// decides whether files are written at the end.
		XDocument defDataDocument = XDocument.Parse( docText );
		mDefData = new DefData();
		
		XNamespace docNamespace = DOC_NAMESPACE;
				
		foreach ( XElement worksheetElt in defDataDocument.Element( docNamespace + "Workbook" ).Elements( docNamespace + "Worksheet" ) )
		{
			// Each worksheet's Name attribute decides both whether the sheet is read and which Def
			// class its rows become.
			string worksheetName = worksheetElt.Attribute( docNamespace + "Name" ).Value;
			
			//skip if name has Sheet (default name for empty sheet) in it
			if ( worksheetName.ToLower().Contains( "sheet" ) )
			{
				// The test is a case-insensitive substring match, so names such as Sheet2 or
				// dataSheet are both skipped.
				continue;
			}
			
			//skip if worksheetName contains a "#", that's a comment
			if ( worksheetName.Contains( "#" ) )
			{
				continue;
			}
			
			// make class/def name from name
			string defClassName = string.Format( "Def{0}", worksheetName.Substring( 0, 1 ).ToUpper() + worksheetName.Substring( 1 ) );

			// row in worksheet is a definition
			Dictionary< int, string > propertyNames = new Dictionary< int, string >();
			
			// Counts rows within this worksheet only. Row 0 supplies the property names that every
			// later row's cells are matched against.
			int rowNum = 0;
			foreach ( XElement rowElt in worksheetElt.Element( docNamespace + "Table" ).Elements( docNamespace + "Row" ) )
			{
				// A definition is created even for the header row and then not added. Type.GetType
				// with throwOnError true throws if no class has the built name; for example,
				// worksheet hero gives Def plus H plus ero, which is DefHero.
				IDefinition def = Activator.CreateInstance( Type.GetType( defClassName, true ) ) as IDefinition;
				
				// Zero-based column position. It restarts for each row, so header and data cells
				// line up by position unless an Index attribute moves it.
				int colNum = 0;
				foreach ( XElement cellElt in rowElt.Elements( docNamespace + "Cell" ) )
				{
					// a cell after left out cells names its column (from 1); an empty cell has no data and sets nothing
					XAttribute indexAttr = cellElt.Attribute( docNamespace + "Index" );
					// Example: a cell at column 0 followed by a cell with Index 4 sets colNum to
					// 0, then to 3, so columns 1 and 2 take no value.
					if ( indexAttr != null )
						colNum = int.Parse( indexAttr.Value, CultureInfo.InvariantCulture ) - 1;

					XElement dataElt = cellElt.Element( docNamespace + "Data" );
					// A cell with no Data element still takes up a column, so the position is
					// advanced before skipping.
					if ( dataElt == null )
					{
						colNum++;
						continue;
					}
					// This type name decides the conversion that ParseValue applies to the cell
					// text.
					string cellType = dataElt.Attribute( docNamespace + "Type" ).Value;
										
					// row 0 is property names
					if ( rowNum == 0 )
					{
						// Maps the column position to the header text. A second header cell at the
						// same position would make Dictionary.Add throw.
						propertyNames.Add( colNum, dataElt.Value );
						
					}
					// row 1+ are definitions
					else
					{
						// A data cell in a column that had no header cell makes the dictionary
						// lookup throw KeyNotFoundException.
						SetProperty( def, propertyNames[colNum], dataElt.Value, cellType, worksheetName );
					}
					colNum++;
				}
								
				// Called once per row, with the header map built so far and the definition of that
				// row.
				LogDetails( propertyNames, def, rowNum );

				// add def based on classname
				if ( rowNum > 0 )
					AddDef( def );

				rowNum++;
			}
		}
			
		// if there is changed data, save it
		if ( updateDefBinaries == true )
		{
			// save the def data
			SaveToFile();
			
			// save the md5 for future use
			StreamWriter writer = File.CreateText( md5FileNameAndPath );
			
			// WriteLine adds a line ending after the hash; the Trim on the next run removes it
			// before comparing.
			writer.WriteLine( newDocMD5 );
			
			writer.Close();
		}
	}
	
	// take string value and convert to proper type and return as object
	private object ParseValue( string value, string cellType, string propertyName )
	{
		// Examples: Number 3 gives int 3, 2.5 gives float 2.5, 3000000000 is above int.MaxValue
		// and gives double, and String values come back unchanged.
		switch ( cellType )
		{
			case "String":
				return value;
			case "Number":
				// Checked before the decimal-point test, so a value too large for float stays
				// double instead of being parsed as float.
				if ( double.Parse( value, CultureInfo.InvariantCulture ) > float.MaxValue )
					return double.Parse( value, CultureInfo.InvariantCulture );
				
				// The test is textual. Number 4.0 becomes float 4, while Number 4 becomes int 4,
				// so the property's declared type must match the way the cell is written.
				if ( value.Contains( "." ) )
					return float.Parse( value, CultureInfo.InvariantCulture );
				
				if ( double.Parse( value, CultureInfo.InvariantCulture ) > int.MaxValue )
				{
					// default to double if we hitting int.MaxValue
					return double.Parse( value, CultureInfo.InvariantCulture );
				}
			
				return int.Parse( value, CultureInfo.InvariantCulture );
			case "Boolean":
				// Boolean cells hold 0 or 1 as text; only 1 gives true.
				return int.Parse( value ) == 1;
			default:
				Debug.LogError("DefDataManager.ParseValue unknown cellType {0} encountered with value {1} for propertyName {2}", cellType, value, propertyName);
				return null;
		}
	}
	
	// set the property on the definition
	private void SetProperty( IDefinition def, string propertyName, string value, string cellType, string worksheetName = "" )
	{
		// if we have a property name with "#", then skip
		if ( propertyName.Contains( "#" ) )
			return;
		
		
		// Conversion happens before assignment, so the converted type, not the cell text, has to
		// fit the property's declared type.
		object parsedValue = ParseValue( value, cellType, propertyName );

		// set the property value
		try 
		{
			// If assignment throws, the catch either retries with the raw text or compares types
			// and reports.
			def.SetProperty( propertyName, parsedValue );
		}
		catch ( Exception e) 
		{
			// special case because we can't tell strings from large numbers in xml without flag
			if ( parsedValue.GetType() == typeof(int) )
			{
				// try parsing as string instead
				def.SetProperty( propertyName, value );
				
				// An int that did not fit is retried as the raw text. This covers string
				// properties whose cells look like numbers, such as an id written as 12345.
				return;
			}
			
			
			// Reached only for values that are not int. When the parsed type equals the declared
			// type, the exception is dropped without a message.
			string parsedType = parsedValue.GetType().ToString();
			// Reflection looks up a public property named exactly like the header cell to get the
			// declared type for the message.
			string defPropertyType = def.GetType().GetProperty( propertyName ).PropertyType.ToString();
			
			// skip checking string properties since they will pass regardless
			// only check on mismatched property types
			if ( parsedType != defPropertyType )
			{
				Debug.LogError("Exception: {0}\nSetting property {1} to value {2} as {3} expecting {4}.", 
				                      e.Message, 
				                      propertyName, 
				                      value, 
				                      parsedType, 
				                      defPropertyType);
			}
		}		
	}
	
	// add the definition to the appropriate def array
	private void AddDef( IDefinition def )
	{
		// The chain dispatches on the runtime type, one branch per list. A definition of any other
		// class matches no branch and is dropped without a message, so each new Def class needs a
		// branch here.
		if ( def is DefPlayerStatType )
		{
			DefPlayerStatType defCast = (DefPlayerStatType) def;
			mDefData.playerStatTypeList.Add( defCast );
		}
		else if ( def is DefStatCategory )
		{
			DefStatCategory defCast = (DefStatCategory) def;
			mDefData.statCategoryList.Add( defCast );
		}
		else if ( def is DefAchievement )
		{
			DefAchievement defCast = (DefAchievement) def;
			mDefData.achievementList.Add( defCast );
		}
		else if ( def is DefGameStatType )
		{
			DefGameStatType defCast = (DefGameStatType) def;
			mDefData.gameStatTypeList.Add( defCast );
		}
		else if ( def is DefHero )
		{
			DefHero defCast = (DefHero) def;
			mDefData.heroList.Add( defCast );
		}
		else if ( def is DefHeroSkill )
		{
			DefHeroSkill defCast = (DefHeroSkill) def;
			mDefData.heroSkillList.Add( defCast );
		}
		else if ( def is DefDigger )
		{
			DefDigger defCast = (DefDigger) def;
			mDefData.diggerList.Add( defCast );
		}
		else if ( def is DefDiggerUpgrade )
		{
			DefDiggerUpgrade defCast = (DefDiggerUpgrade) def;
			mDefData.diggerUpgradeList.Add( defCast );
		}
		else if ( def is DefItemDrop )
		{
			DefItemDrop defCast = (DefItemDrop) def;
			mDefData.itemDropList.Add( defCast );
		}
		else if ( def is DefBuilding )
		{
			DefBuilding defCast = (DefBuilding) def;
			mDefData.buildingList.Add( defCast );
		}
		else if ( def is DefCashStoreItem )
		{
			DefCashStoreItem defCast = (DefCashStoreItem) def;
			mDefData.cashStoreItemList.Add( defCast );
		}
		else if ( def is DefDiamondBoost )
		{
			DefDiamondBoost defCast = (DefDiamondBoost) def;
			mDefData.diamondBoostItemList.Add( defCast );
		}
		else if ( def is DefAdOffer )
		{
			DefAdOffer defCast = (DefAdOffer) def;
			mDefData.adOfferList.Add( defCast );
		}
		else if ( def is DefAdReward )
		{
			DefAdReward defCast = (DefAdReward) def;
			mDefData.adRewardList.Add( defCast );
		}
		else if ( def is DefArtifact )
		{
			DefArtifact defCast = (DefArtifact) def;
			mDefData.artifactList.Add( defCast );
		}
		else if ( def is DefPlanet )
		{
			DefPlanet defCast = (DefPlanet) def;
			mDefData.planetList.Add( defCast );
		}
		else if ( def is DefPlanetRegion )
		{
			DefPlanetRegion defCast = (DefPlanetRegion) def;
			mDefData.planetRegionList.Add( defCast );
		}
		else if ( def is DefBoss )
		{
			DefBoss defCast = (DefBoss) def;
			mDefData.bossList.Add( defCast );
		}
		else if ( def is DefLunarUpgrade )
		{
			DefLunarUpgrade defCast = (DefLunarUpgrade) def;
			mDefData.lunarUpgradeList.Add( defCast );
		}
	}
	
	private void LogDetails( Dictionary< int, string > propertyNames, IDefinition def, int row )
	{
		if ( mVerboseLogging && row == 0 )
		{
			foreach ( int key in propertyNames.Keys )
			{
			}
		}
		else
		{
		}
	}
	
	public void DumpAll()
	{
		int defCount = 0;
		
		// player stat type defs
		defCount = GetPlayerStatTypeDefs().Count;
		
		for ( int defIndex = 0; defIndex < defCount; ++defIndex )
		{
		}
			
		// stat category defs
		defCount = GetStatCategoryDefs().Count;
		
		for ( int defIndex = 0; defIndex < defCount; ++defIndex )
		{
		}
		
		// achievement defs
		defCount = GetAchievementDefs().Count;
		
		for ( int defIndex = 0; defIndex < defCount; ++defIndex )
		{
		}
		
		// gamesstattype defs
		defCount = GetGameStatTypeDefs().Count;
		
		for ( int defIndex = 0; defIndex < defCount; ++defIndex )
		{
		}
	
		// hero defs
		defCount = GetHeroDefs().Count;
		
		for ( int defIndex = 0; defIndex < defCount; ++defIndex )
		{
		}
		
		// hero skill defs
		defCount = GetHeroSkillDefs().Count;
		
		for ( int defIndex = 0; defIndex < defCount; ++defIndex )
		{
		}
	
		// digger defs
		defCount = GetDiggerDefs().Count;
		
		for ( int defIndex = 0; defIndex < defCount; ++defIndex )
		{
		}
		
		// digger upgrade defs
		defCount = GetDiggerUpgradeDefs().Count;
		
		for ( int defIndex = 0; defIndex < defCount; ++defIndex )
		{
		}
		
		// item drop defs
		defCount = GetItemDropDefs().Count;
		
		for ( int defIndex = 0; defIndex < defCount; ++defIndex )
		{
		}
		
		// building defs
		defCount = GetBuildingDefs().Count;
		
		for ( int defIndex = 0; defIndex < defCount; ++defIndex )
		{
		}
		
		// cash store defs
		defCount = GetCashStoreItemDefs().Count;
		
		for ( int defIndex = 0; defIndex < defCount; ++defIndex )
		{
		}

		// diamond boost defs
		defCount = GetDiamondBoostDefs().Count;
		
		for ( int defIndex = 0; defIndex < defCount; ++defIndex )
		{
		}

		// ad offer defs
		defCount = GetAdOfferDefs().Count;
		
		for ( int defIndex = 0; defIndex < defCount; ++defIndex )
		{
		}
		
		// ad reward defs
		defCount = GetAdRewardDefs().Count;
		
		for ( int defIndex = 0; defIndex < defCount; ++defIndex )
		{
		}
		
		// artifact defs
		defCount = GetArtifactDefs().Count;
		
		for ( int defIndex = 0; defIndex < defCount; ++defIndex )
		{
		}
		
		// planet defs
		defCount = GetPlanetDefs().Count;
		
		for ( int defIndex = 0; defIndex < defCount; ++defIndex )
		{
		}
		
		// planet region defs
		defCount = GetPlanetRegionDefs().Count;
		
		for ( int defIndex = 0; defIndex < defCount; ++defIndex )
		{
		}
		
		// boss defs
		defCount = GetBossDefs().Count;
		
		for ( int defIndex = 0; defIndex < defCount; ++defIndex )
		{
		}

		defCount = GetLunarUpgradeDefs().Count;
		
		for ( int defIndex = 0; defIndex < defCount; ++defIndex )
		{
		}
	}
	#endregion
}
