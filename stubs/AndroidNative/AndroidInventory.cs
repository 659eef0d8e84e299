// Stand-in for AndroidInventory (Stan's Assets Android Native plug-in): the product details the store sent back.
using System.Collections.Generic;

public class AndroidInventory {
	readonly List<GoogleProductTemplate> _products = new List<GoogleProductTemplate>();

	public List<GoogleProductTemplate> products {
		get { return _products; }
	}
}
