/// <summary>
/// Learning passes starting at idle 0, with learningEnded and learningAborted last.
/// </summary>
public enum LearningPass
{
	idle,
	learnKey,
	learnControllerButton,
	learnAxis,
	learnProgressive,
	learningEnded,
	learningAborted
}
