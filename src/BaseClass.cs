/*
 * Tracks whether Initialize has run and exposes a Label that subclasses supply by overriding
 * GetLabel.
 */
using UnityEngine;

public class BaseClass {
	protected bool initialized;

	public bool Initialized {
		get {
			return initialized;
		}
	}

	public string Label {
		get { return GetLabel(); }
	}

	public virtual void Initialize() {
		initialized = true;
	}

	protected virtual string GetLabel() { return "[NO LABEL]"; }

	protected virtual void Register() {}
}
