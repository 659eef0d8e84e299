/*
 * Picks a caught item by weighted lottery. GetRandomItem sums each key's base weight, scaled by
 * the matching entry of a multiplier table when one is chosen, and draws a value in that range. It
 * then walks the keys again to find whose band the value lands in. GetRandomFish builds on it for
 * fish food: with no affected fish it uses plain weights; otherwise it may return an affected fish
 * outright, or else it falls back to the fish-food weights.
 */
using UnityEngine;
using System.Collections.Generic;

public class FishingData {

	/// <summary>
	/// Order matters: multipliers is indexed by the value minus one, so NONE needs no table and
	/// FISHFOOD uses the first.
	/// </summary>
	public enum Multiplier {
		NONE, // Plain old vanilla
		FISHFOOD // Fish-Food!
	}

	// Base catch weights
	private static Dictionary<string, float> itemCatchLottery = new Dictionary<string, float>() {
		{ "BANANA_PEEL", 3f },
		{ "OLD_SHOE", 3f },
		{ "OLD_TIRE", 3f },
		{ "TUNA_CAN", 3f },
		{ "STRIPE_SNAPPER", 3f },
		{ "RAINBOW_TROUT", 3f },
		{ "PURPLE_QUEEN", 1f },
		{ "BANNER_FISH", 3f },
		{ "BICOLOR_ANGEL_FISH", 3f },
		{ "BLACK_WHITE_WRASSE", 3f },
		{ "BLUE_FLYING_SQUID", 1f },
		{ "BLUE_STRIPED_BOX_FISH", 3f },
		{ "BULLETHEAD_PARROTFISH", 1f },
		{ "RED_JUVENILE_YELLOWTAIL_WRASSE", 3f },
		{ "RED_WALKING_CRAB", 3f },
		{ "RED_SLATE_PENCIL_SEA_URCHIN", 3f },
		{ "SPOTTED_EAGLE_RAY", 1f },
		{ "YELLOW_TRUMPET_FISH", 3f },
		{ "ZEBRA_MORAY_EEL", 3f },
		{ "BICOLOR_GOATFISH", 3f },
		{ "BLUE_MOONFISH", 3f },
		{ "BLUE_NEEDLE_FISH", 3f },
		{ "GREY_MOONFISH", 3f },
		{ "HARLEQUIN_SWEETLIPS", 3f },
		{ "PICASSO_TRIGGERFISH", 3f },
		{ "PINKTAIL_TRIGGERFISH", 3f },
		{ "REDFIN_TUNA", 3f },
		{ "RED_FLYING_SQUID", 3f },
		{ "RED_LION_FISH", 3f },
		{ "SADDLEBACK_GROUPER", 3f },
		{ "SOCKEYE_SALMON", 3f },
		{ "TWOBARRED_GOATFISH", 3f },
		{ "YELLOW_BOXFISH", 3f },
		{ "YELLOWFIN_TUNA", 3f },
		{ "YELLOW_PUFFERFISH", 3f },
		{ "ZEBRA_PENCIL_SEA_URCHIN", 3f }
	};

	// Weight multipliers per Multiplier (index = Multiplier - 1)
	private static Dictionary<string, float>[] multipliers = new Dictionary<string, float>[] {
		// Fish-Food:
		new Dictionary<string, float>() {
			{ "BANANA_PEEL", 0f },
			{ "OLD_SHOE", 0f },
			{ "OLD_TIRE", 0f },
			{ "TUNA_CAN", 0f },
			{ "STRIPE_SNAPPER", 3f },
			{ "RAINBOW_TROUT", 3f },
			{ "PURPLE_QUEEN", 3f },
			{ "BANNER_FISH", 3f },
			{ "BICOLOR_ANGEL_FISH", 3f },
			{ "BLACK_WHITE_WRASSE", 3f },
			{ "BLUE_FLYING_SQUID", 3f },
			{ "BLUE_STRIPED_BOX_FISH", 3f },
			{ "BULLETHEAD_PARROTFISH", 3f },
			{ "RED_JUVENILE_YELLOWTAIL_WRASSE", 3f },
			{ "RED_WALKING_CRAB", 3f },
			{ "RED_SLATE_PENCIL_SEA_URCHIN", 3f },
			{ "SPOTTED_EAGLE_RAY", 3f },
			{ "YELLOW_TRUMPET_FISH", 3f },
			{ "ZEBRA_MORAY_EEL", 3f },
			{ "BICOLOR_GOATFISH", 3f },
			{ "BLUE_MOONFISH", 3f },
			{ "BLUE_NEEDLE_FISH", 3f },
			{ "GREY_MOONFISH", 3f },
			{ "HARLEQUIN_SWEETLIPS", 3f },
			{ "PICASSO_TRIGGERFISH", 3f },
			{ "PINKTAIL_TRIGGERFISH", 3f },
			{ "REDFIN_TUNA", 3f },
			{ "RED_FLYING_SQUID", 3f },
			{ "RED_LION_FISH", 3f },
			{ "SADDLEBACK_GROUPER", 3f },
			{ "SOCKEYE_SALMON", 3f },
			{ "TWOBARRED_GOATFISH", 3f },
			{ "YELLOW_BOXFISH", 3f },
			{ "YELLOWFIN_TUNA", 3f },
			{ "YELLOW_PUFFERFISH", 3f },
			{ "ZEBRA_PENCIL_SEA_URCHIN", 3f }
		}
	};
    
    public static string GetRandomItem(Multiplier multiplierName = Multiplier.NONE){
		float totalWeight = 0;
		float multiplier = 0;

		// Get total lotter scale
		foreach (KeyValuePair<string, float> pair in itemCatchLottery) {
			// Every lottery key must also be in the chosen multiplier table, or the dictionary
			// lookup throws. With NONE the weights sum to 100.
			multiplier = (multiplierName == Multiplier.NONE) ? 1 : multipliers[(int)multiplierName - 1][pair.Key];
			totalWeight += pair.Value * multiplier;
		}

		// Get random place in lottery spectrum
		float randomValue = Random.Range(0f, totalWeight);

		// Clear variables
		totalWeight = 0;
		multiplier = 0;

		// Check where value lands on the spectrum
		foreach (KeyValuePair<string, float> pair in itemCatchLottery) {
			multiplier = (multiplierName == Multiplier.NONE) ? 1 : multipliers[(int)multiplierName - 1][pair.Key];
			// Each entry owns the half-open band from the running total up to total plus its
			// weight, so weight-zero entries are never picked; a weight of 3 starting at 6 covers
			// 6 up to, not including, 9.
			if (randomValue >= totalWeight && randomValue < (totalWeight + (pair.Value * multiplier))){
				return pair.Key;
			}
			totalWeight += (pair.Value * multiplier);
		}

		// Reached when no band holds the value, as with an empty lottery.
		Debug.LogError("Unable to get random item. Dictionary may be empty.");
		return "ERROR";
	}

	public static string GetRandomFish(ItemFishFoodData fishfood){
		if (fishfood.AffectedFishCount <= 0){
			return GetRandomItem();
		}

		// Chance to make fish-food!!!
		if (Random.Range(0f, 1f) < fishfood.ChanceFactor){
			// The integer Random.Range excludes its upper bound, so the index stays below the
			// list's count.
			int randomIndex = Random.Range(0, fishfood.AffectedFishes.Count);
			return fishfood.AffectedFishes[randomIndex];
		}

		// Junk items drop to weight zero and each fish triples, raising the total from 100 to 264.
		return GetRandomItem(Multiplier.FISHFOOD);
	}
}
