/*
 * Holds an ordered list of DailyChallenge entries that share the state given to the constructor,
 * plus a selected index used for editing. SetList applies saved tables to existing challenges by
 * ID, and GetList rebuilds saveData from each challenge's GetData.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

[System.Serializable]
public class DailyChallenges : SavableArrayList {
    [SerializeField] private int selectedIndex = 0;
    [SerializeField] private DailyChallenge.States state;
    [SerializeField] private List<DailyChallenge> challenges = new List<DailyChallenge>();
    private string[] labels = null;

    public DailyChallenges(DailyChallenge.States state) { this.state = state; }

    public List<DailyChallenge> Challenges { get { return challenges; } }
    public int SelectedIndex { get { return selectedIndex; } set { selectedIndex = value; } }
    public string[] Labels {
        get {
            // The label array is reallocated only when the count changes, but its entries are
            // rewritten on every read, each as "1) " plus the challenge Id.
            if(labels == null || labels.Length != challenges.Count)
                labels = new string[challenges.Count];

            for(int i = 0; i < challenges.Count; i++)
                labels[i] = (i + 1) + ") " + challenges[i].Id;

            return labels;
        }
    }

    public void AddDailyChallenge(int index) {
        challenges.Insert(index, new DailyChallenge(state));
        selectedIndex = index;
    }
    public void SetDailyChallenge(Hashtable data) {
        // Saved tables whose ID matches no existing challenge are ignored.
        DailyChallenge dailyChallenge = challenges.Find(delegate(DailyChallenge d) { return d.Id == data.Get("ID"); });

        if(dailyChallenge.Exists())
            dailyChallenge.SetData(data);
    }
    public void RemoveDailyChallenge(int index) {
        challenges.RemoveAt(index);

        // The selection moves only when the removed index was at or past the new end of the list.
        if(index >= challenges.Count)
            selectedIndex = (index - 1).Min(0);
    }

    protected override void SetList() {
        foreach(object data in saveData)
            SetDailyChallenge(data.ToHashtable());
    }
    public override ArrayList GetList() {
        saveData.Clear();

        for(int i = 0; i < challenges.Count; i++) {
            Hashtable hashtable = challenges[i].GetData();

            // Challenges that return null are left out of the save.
            if(hashtable != null)
                saveData.Add(hashtable);
        }

        return base.GetList();
    }
}
