/*
 * Copies the alias, player id and avatar address out of an AGSPlayer once, at construction, and
 * exposes them as read-only properties.
 */
using UnityEngine;

public class SA_AmazonGSPlayer  {


	private string _playerId;
	private string _alias;
	private string _avatarUrl;

	public SA_AmazonGSPlayer(AGSPlayer player) {
		_alias = player.alias;
		_playerId = player.playerId;
		_avatarUrl = player.avatarUrl;
	
	}




	public string PlayerId {
		get {
			return _playerId;
		}
	}

	public string Alias {
		get {
			return _alias;
		}
	}

	public string AvatarUrl {
		get {
			return _avatarUrl;
		}
	}
}
