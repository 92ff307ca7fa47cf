using System;
using System.Collections.Generic;

[Serializable]
public class PlayerStats
{
    #region Public Properties

    public List<double>						data;			// index into this list using PlayerStatType
    #endregion

    #region Public Methods

    // Constructor
    public PlayerStats()
    {
        data = new List<double>();
        for( int i = 0; i < Singleton<DefDataManager>.Instance.GetPlayerStatTypeDefs().Count; ++i )
        {
            data.Add( 0 );
        }
    }

    // this method takes a PlayerStatType value to set the variableyou want to write to
    public void WriteValue( PlayerStatType statType, double value )
    {
        data[(int)statType] = value;
    }
    public void WriteValue( PlayerStatType statType, int value )
    {
        data[(int)statType] = value;
    }

    // this method takes a PlayerStatType value to read one of the variables from
    public double ReadValue( PlayerStatType statType )
    {
        return data[(int)statType];
    }

    public void ResetToInitialValues()
    {
        foreach( DefPlayerStatType def in Singleton<DefDataManager>.Instance.GetPlayerStatTypeDefs() )
        {
            data[def.defId] = def.initialValue;
        }
    }

    public void DumpStats()
    {
        for( int i = 0; i < data.Count; ++i )
        {
        }
    }
    #endregion

}
