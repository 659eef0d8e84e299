/*
 * Drop-down list of store-front sets, with a helper that appends a specific-theme entry only when
 * the theme has no set yet and the filter leaves at least one purchasable object.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CatalogueStoreFrontSetList : SelectionDropDownList<CatalogueStoreFrontSet>
{
    public void AddTheme(ItemInformationData.Themes theme, CatalogueStoreFrontSet.ThemeFilters filter)
    {
        // One set per theme regardless of filter; a second request for the same theme is ignored.
        if (List.Find(s => s.Theme == theme) != null)
        {
            return;
        }

        List<ItemResourceData> themeObjects = ((ItemResources)Manager<GameManager>.Instance.ItemSystem.Resources).ThemeObjects[theme].FindAll(t => t.Component.Data.IsPurchasable(true, false, false, false));

        // The All filter skips the content check, while Items and Outfits require at least one
        // matching object.
        switch (filter)
        {
            case CatalogueStoreFrontSet.ThemeFilters.Items:
                {
                    if (themeObjects.FindAll(t => t.Component.CurrentStage.InformationData.Category != ItemInformationData.Categories.Outfit).IsEmpty())
                    {
                        return;
                    }

                    break;
                }

            case CatalogueStoreFrontSet.ThemeFilters.Outfits:
                {
                    if (themeObjects.FindAll(t => t.Component.CurrentStage.InformationData.Category == ItemInformationData.Categories.Outfit).IsEmpty())
                    {
                        return;
                    }

                    break;
                }
        }

        List.Add(new CatalogueStoreFrontSet(theme, filter));
        // Passing the filtered list fills the new set's items directly; because InitializeTheme
        // returns once items exist, a later Initialize does not redo it.
        List.Last().InitializeTheme(themeObjects);
    }
}
