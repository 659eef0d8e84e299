/*
 * Draws one leaderboard row from a score and the player's profile in two calls. UpdateScore fills
 * the rank, the score and the backgrounds and marks the row occupied, and UpdateInformation then
 * adds the name and picture and enables the row. Clear frees the row, resets the player id and
 * hides it. The player's own row uses its own text color and background.
 */
using UnityEngine;

public class LeaderboardScoreField : UIObject
{
	#region Fields
	[SerializeField]
	private Color normalTextColor;
	
	[SerializeField]
	private Color playerTextColor;

	private UITexture image;
	
	private UILabel rankLabel;
	
	private UILabel scoreLabel;
	
	private UILabel nameLabel;
	
	private string playerId = string.Empty;

	private bool isPlayerScore;
	
	private Texture baseTexture;
	#endregion
	
	
	#region Properties
	public string PlayerId { get { return playerId; } }

	public bool IsPlayerScore { get { return isPlayerScore; } }
	#endregion

	
	#region Initialization
	public override void InitializeBase()
	{
		base.InitializeBase();
		
		cachedTransforms.Add("Background", CachedTransform.FindChild("Background"));
		cachedTransforms.Add("BackgroundGold", CachedTransform.FindChild("Background/BackgroundGold"));
		cachedTransforms.Add("BackgroundSilver", CachedTransform.FindChild("Background/BackgroundSilver"));
		cachedTransforms.Add("BackgroundBronze", CachedTransform.FindChild("Background/BackgroundBronze"));
		cachedTransforms.Add("BackgroundNormal", CachedTransform.FindChild("Background/BackgroundNormal"));
		cachedTransforms.Add("BackgroundPlayer", CachedTransform.FindChild("BackgroundPlayer"));
		
		image = CachedTransform.FindChild("Image").GetComponent<UITexture>();
		rankLabel = CachedTransform.FindChild("Rank").GetComponent<UILabel>();
		scoreLabel = CachedTransform.FindChild("Score").GetComponent<UILabel>();
		nameLabel = CachedTransform.FindChild("Name").GetComponent<UILabel>();
		
		// The prefab's texture is kept as the fallback for players without an image.
		baseTexture = image.mainTexture;
	}
	#endregion
	

	#region Updating
	public void UpdateScore(GPScore score, bool isPlayerScore = false)
	{
		playerId = score.playerId;
		// Padding to three digits guarantees two decimals and at least one leading digit in the
		// text below. For example, 5 becomes 005 and shows 0.05, while 1234 shows 12.34.
		string scoreValue = score.score.ToString().PadLeft(3, '0');
		
		this.isPlayerScore = isPlayerScore;
		
		occupationState = OccupationStates.Occupied;
	
		// Rank 3 shows as 3 followed by a period.
		rankLabel.text = string.Format("{0}.", score.rank.ToString());
		scoreLabel.text = string.Format("{0}.{1}", scoreValue.Substring(0, scoreValue.Length - 2), scoreValue.Substring(scoreValue.Length - 2));

		rankLabel.color = isPlayerScore ? playerTextColor : normalTextColor;
		nameLabel.color = isPlayerScore ? playerTextColor : normalTextColor;
		
		cachedTransforms["BackgroundPlayer"].gameObject.SetActive(isPlayerScore);
		cachedTransforms["Background"].gameObject.SetActive(!isPlayerScore);
		
		// Ranks 1, 2 and 3 get gold, silver and bronze, and higher ranks get the normal
		// background. The player's row skips this because its whole Background is hidden.
		if (isPlayerScore == false)
		{
			cachedTransforms["BackgroundGold"].gameObject.SetActive(score.rank == 1);
			cachedTransforms["BackgroundSilver"].gameObject.SetActive(score.rank == 2);
			cachedTransforms["BackgroundBronze"].gameObject.SetActive(score.rank == 3);
			cachedTransforms["BackgroundNormal"].gameObject.SetActive(score.rank > 3);
		}
	}
	
	
	public void UpdateInformation(GooglePlayerTemplate playerData)
	{
		nameLabel.text = playerData.name;
		image.mainTexture = playerData.image != null ? playerData.image : baseTexture;
		
		Enable();
	}
	#endregion
	
	
	#region Resetting
	public override void Clear()
	{
		occupationState = OccupationStates.Free;

		isPlayerScore = false;
		
		playerId = string.Empty;
		
		Disable();
		
		base.Clear();
	}
	#endregion
}
