/*
 * Holds one double per game stat in a list indexed by the int value of GameStatType. The list is
 * sized from the stat type defs in Init, which must run before any read or write. A write can
 * replace a value, add to it, or keep only the smaller or larger value. The string members print
 * names or values one per line.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class DataStats
{
    #region Public Properties

    public List<double>				Data;			// index into this list using GameStatType
    #endregion

    #region Public Methods

    // Constructor
    public void Init()
    {
        Data = new List<double>();
        // Adds one zero entry per stat type def, so a stat index is valid only while it stays
        // below that count. Any index outside that range makes the List indexer throw
        // ArgumentOutOfRangeException.
        for( int i = 0; i < Singleton<DefDataManager>.Instance.GetGameStatTypeDefs().Count; ++i )
        {
            Data.Add( 0 );
        }
    }
	
	// this method takes an integer value as the "statType" to set the variableyou want to write to
	public void WriteValue( int statType, double value )
	{
		Data[ statType ] = value;
	}
	
    // this method takes a GameStatType value to set the variableyou want to write to
	public void WriteValue( GameStatType statType, double value )
    {
        Data[(int)statType] = value;
    }
    public bool WriteValueIfSmaller( GameStatType statType, double value )
    {
        // Returns true only when the value was replaced. An equal value leaves the stat unchanged
        // and returns false.
        if( value < Data[( int )statType] )
        {
            Data[( int )statType] = value;
            return true;
        }
        return false;
    }
    public bool WriteValueIfLarger( GameStatType statType, double value )
    {
        if( value > Data[( int )statType] )
        {
            Data[( int )statType] = value;
            return true;
        }
        return false;
    }

    public void ModifyValue( GameStatType statType, double delta )
    {
        Data[( int )statType] += delta;
    }
    
    // this method takes a GameStatType value to read one of the variables from
    public double ReadValue(GameStatType statType)
    {
        return Data[(int)statType];
    }
    public int ReadValueInt( GameStatType statType )
    {
        // Floor rounds down, so 2.9 reads as 2 and -0.5 reads as -1.
        return ( int )Math.Floor( Data[( int )statType] );
    }

    public string statNames
    {
        get
        {
            var mgr = Singleton<DefDataManager>.Instance;
            var defs = mgr.GetGameStatTypeDefs();
            string s = string.Empty;
            for( int i = 0; i < Data.Count; ++i )
            {
                // The same index i picks both the def and the value, so the def list must be at
                // least as long as Data.
                s += string.Format( "{0}\n", defs[i].name );
            }
            return s;
        }
    }

    public string statValues
    {
        get
        {
            string s = string.Empty;
            for( int i = 0; i < Data.Count; ++i )
            {
                s += string.Format( "{0}\n", Data[i] );
            }
            return s;
        }
    }

    public override string ToString()
    {
        string s = string.Empty;
        for( int i = 0; i < Data.Count; ++i )
        {
            s += string.Format( "{0}: {1}\n", ( GameStatType )i, Data[i] );
        }
        return s;
    }

    public void DumpStats()
    {
        List<DefGameStatType> defs = Singleton<DefDataManager>.Instance.GetGameStatTypeDefs();
        for( int i = 0; i < Data.Count; ++i )
        {
            string name = defs[i].name;
            string value = GameStatTypeWrapper.FormatValueForDisplay( ( GameStatType )i, Data[i] );
        }
    }
    #endregion
}
