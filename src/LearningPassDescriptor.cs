/// <summary>
/// One step of EvilInput.autoLearn: which binding is learned, from which device, and the
/// description shown to the player (KEY_BUTTON, KEY_POSITIVE_AXIS, KEY_NEGATIVE_AXIS,
/// CONTROLLER_BUTTON or CONTROLLER_AXIS).
/// </summary>
public class LearningPassDescriptor
{
	public string id;
	public LearningPass pass;
	public string description;
	/// <summary>For a keyboard axis: true while the key for +1 is learned.</summary>
	public bool positive;
	/// <summary>Reads the input of this frame into the binding; true once the step is done.</summary>
	public BindingLearningPass learn;

	public LearningPassDescriptor(string id, LearningPass pass, string description, bool positive, BindingLearningPass learn)
	{
		this.id = id;
		this.pass = pass;
		this.description = description;
		this.positive = positive;
		this.learn = learn;
	}
}
