/// <summary>
/// Result of fetching cloud save data: success, failure, or cloud data newer than the local save
/// version.
/// </summary>
public enum CloudDataRetrievedStatus
{
	Success,
	Fail,
	CloudDataNewerThanLocalGameSaveVersion
}
