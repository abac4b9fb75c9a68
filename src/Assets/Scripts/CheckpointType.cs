/// <summary>
/// Three checkpoint kinds: START, FINISH and an ordinary CHECKPOINT.
/// </summary>
public enum CheckpointType
{
	START,		
	FINISH,		
	CHECKPOINT
}
