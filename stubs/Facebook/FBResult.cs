// Stands in for the Facebook SDK's FBResult: the answer to a Facebook request.
public class FBResult
{
	public FBResult(string text, string error)
	{
		Text = text;
		Error = error;
	}

	public string Text { get; private set; }
	public string Error { get; private set; }
}
