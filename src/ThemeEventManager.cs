using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The item themes (packs that are active on their dates or unlocked as a reward) and the
/// seasons, whose variants of meshes and materials (named after the original plus "_" and the
/// season) replace the originals while the season is active.
/// </summary>
public class ThemeEventManager : Manager<ThemeEventManager>
{
	#region Fields
	[SerializeField] private List<ThemeEvent> events = new List<ThemeEvent>();
	[SerializeField] private List<SeasonEvent> seasons = new List<SeasonEvent>();
	[SerializeField] private List<Mesh> seasonMeshes = new List<Mesh>();
	[SerializeField] private List<Material> seasonMaterials = new List<Material>();
	#endregion

	#region Properties
	public List<ThemeEvent> Events { get { return events; } }

	/// <summary>
	/// The suffix of the active season's variants; empty when no season is active.
	/// </summary>
	private string SeasonSuffix
	{
		get
		{
			SeasonEvent activeSeason = seasons.Find(s => s.IsActive);
			return activeSeason != null ? "_" + activeSeason.Season : string.Empty;
		}
	}
	#endregion

	#region Themes
	public ThemeEvent GetEvent(ItemInformationData.Themes theme)
	{
		return events.Find(e => e.Theme == theme);
	}

	public SeasonEvent GetSeason(SeasonEvent.Seasons season)
	{
		return seasons.Find(s => s.Season == season);
	}

	/// <summary>
	/// Unlocks the theme's items for good, e.g. as a daily reward.
	/// </summary>
	public void UnlockTheme(ItemInformationData.Themes theme)
	{
		ThemeEvent themeEvent = GetEvent(theme);
		if (themeEvent != null)
			themeEvent.IsUnlocked = true;
	}
	#endregion

	#region Seasons
	/// <summary>
	/// The active season's variant of the mesh, or the mesh itself.
	/// </summary>
	public Mesh GetMesh(Mesh mesh)
	{
		string suffix = SeasonSuffix;
		Mesh variant = string.IsNullOrEmpty(suffix) ? null : seasonMeshes.Find(m => m != null && m.name == mesh.name + suffix);

		return variant != null ? variant : mesh;
	}

	/// <summary>
	/// Gives every renderer below the transform the active season's variants of its materials.
	/// </summary>
	public void SetMaterials(Transform target)
	{
		string suffix = SeasonSuffix;
		if (string.IsNullOrEmpty(suffix))
			return;

		foreach (Renderer renderer in target.GetComponentsInChildren<Renderer>(true))
		{
			renderer.sharedMaterials = renderer.sharedMaterials.Select(material =>
			{
				Material variant = material == null ? null : seasonMaterials.Find(m => m != null && m.name == material.name + suffix);
				return variant != null ? variant : material;
			}).ToArray();
		}
	}

	/// <summary>
	/// After loading only the active season's variants are kept.
	/// </summary>
	public override void Clear()
	{
		string suffix = SeasonSuffix;

		seasonMeshes.RemoveAll(m => m == null || string.IsNullOrEmpty(suffix) || !m.name.EndsWith(suffix));
		seasonMaterials.RemoveAll(m => m == null || string.IsNullOrEmpty(suffix) || !m.name.EndsWith(suffix));

		base.Clear();
	}
	#endregion

	#region SaveData
	protected override void SetData()
	{
		ArrayList unlockedThemes = Manager<ThemeEventManager>.saveData.GetArrayList("UnlockedThemes");
		events.HandleAction(e => unlockedThemes.Contains(e.Theme.ToString()), e => e.IsUnlocked = true);
	}

	public override void GetData(Hashtable data)
	{
		ArrayList unlockedThemes = new ArrayList(events.FindAll(e => e.IsUnlocked).Select(e => e.Theme.ToString()).ToList());
		Manager<ThemeEventManager>.saveData.SetIf("UnlockedThemes", unlockedThemes, unlockedThemes.Count > 0);

		base.GetData(data);
	}
	#endregion
}
