using System;

/// <summary>
/// Shows a serialized field in the inspector without letting it be edited; the optional label
/// field names the value that the inspector shows as the field's title.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class ReadOnly : Attribute {
	private bool hidden;
	private string label;

	public ReadOnly() {
	}

	public ReadOnly(bool hidden) {
		this.hidden = hidden;
	}

	public ReadOnly(bool hidden, string label) : this(hidden) {
		this.label = label;
	}
}
