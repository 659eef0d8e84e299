using System.Text;

/// <summary>
/// Makes random codes of letters and digits, e.g. the unique part of a chat nickname.
/// </summary>
public static class CodeGenerator
{
	#region Constants
	private const string Characters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
	#endregion

	#region Methods
	/// <summary>
	/// A length of zero or less gives an empty code.
	/// </summary>
	public static string Generate(int length)
	{
		StringBuilder code = new StringBuilder();

		for (int i = 0; i < length; i++)
			code.Append(Characters[UnityEngine.Random.Range(0, Characters.Length)]);

		return code.ToString();
	}
	#endregion
}
