using System;


[Serializable]
public class DataArtifact
{
	public int defId;					// references the def for this artifact
	public bool unlocked;				// whether or not this artifact has been unlocked
	public int level;					// the artifact level of this artifact
	public int unlockOrder;				// this is an ordering of all the artifacts that we have unlocked
	public int artifactStoreOrder;		// this is an ordering of all the artifacts that are in the store

    public void Init( int defId )
    {
        this.defId = defId;
        unlocked = false;
        level = 0;
        artifactStoreOrder = -1;
    }

	public bool atMaxLevel { get { return ( level >= artifactDef.maxLevel ); } }
    public DefArtifact artifactDef { get { return Singleton<DefDataManager>.Instance.GetArtifactDef( defId ); } }
}
