/*
 * Enumerates every five-reel outcome over symbolCount symbols, sorts each by how many leading
 * reels match and by its first symbol, and draws results with two weighted rolls. Start first
 * turns both weight arrays into running totals in place, then builds the table. GenerateResult
 * uses the combo roll to choose the match category and the symbol roll to choose the first symbol,
 * then fills the reels from that bucket and appends the category as a sixth element.
 */
using UnityEngine;
using System.Collections.Generic;

public class RACING_CreateOddsTable : MonoBehaviour {
    public int symbolCount = 4;
    public int reelCount = 5;
    public int bonusPercent = 3;
    public int[] symbolWeight;
    private int symbolTotal = 0;
    public int[] comboWeight;
    private int comboTotal = 0;

    private List<List<List<int[]>>> oddsTable;
    
    private static RACING_CreateOddsTable _instance;

    public static RACING_CreateOddsTable instance {
        get { return _instance; }
        set { _instance = value; }
    }

    private void Start() {
        instance = this;
        DontDestroyOnLoad(gameObject);
        for (int a = 0; a < symbolWeight.Length; a++) {
            symbolTotal += symbolWeight[a];
            // Weights {5, 3, 2} become {5, 8, 10} with a total of 10, so a roll picks the first
            // index whose running total exceeds it.
            symbolWeight[a] = symbolTotal;
        }
        for (int a = 0; a < comboWeight.Length; a++) {
            comboTotal += comboWeight[a];
            comboWeight[a] = comboTotal;
        }
        CreateOddsTable();
    }

    private void CreateOddsTable() {
        oddsTable = new List<List<List<int[]>>>();
        // Category = length of the leading run minus one: 0 when the first two reels differ, 4
        // when all five match.
        for (int a = 0; a < 5; a++) {
            List<List<int[]>> temp = new List<List<int[]>>();
            for (int l = 0; l < symbolCount; l++) {
                List<int[]> t = new List<int[]>();
                temp.Add(t);
            }
            oddsTable.Add(temp);
        }
        // symbolCount^5 outcomes, so 4 symbols give 1024.
        for (int i = 0; i < symbolCount; i++) {
            for (int j = 0; j < symbolCount; j++) {
                for (int k = 0; k < symbolCount; k++) {
                    for (int l = 0; l < symbolCount; l++) {
                        for (int m = 0; m < symbolCount; m++) {
                            int[] temp = {i, j, k, l, m};
                            SortResult(temp);
                        }
                    }
                }
            }
        }
    }

    private void SortResult(int[] result) {
        // The longest run is tested first, so each outcome lands in exactly one bucket.
        if (result[0] == result[1] && result[1] == result[2] && result[2] == result[3] && result[3] == result[4]) {
            oddsTable[4][result[0]].Add(result);
        }
        else if (result[0] == result[1] && result[1] == result[2] && result[2] == result[3]) {
            oddsTable[3][result[0]].Add(result);
        }
        else if (result[0] == result[1] && result[1] == result[2]) {
            oddsTable[2][result[0]].Add(result);
        }
        else if (result[0] == result[1]) {
            oddsTable[1][result[0]].Add(result);
        }
        else {
            oddsTable[0][result[0]].Add(result);
        }
    }

    public int[] GenerateResult() {
        // Integer Random.Range excludes the maximum, so the rolls fall in 0..total-1.
        return GenerateResult(Random.Range(0,comboTotal), Random.Range(0,symbolTotal));
    }

    public int[] GenerateResult(int comboResult) {
        return GenerateResult(comboResult, Random.Range(0,symbolTotal));
    }

    public int[] GenerateResult(int comboResult, int symbolResult) {
        for (int a = 0; a < comboWeight.Length; a++) {
            // With running totals {5, 8, 10}, a roll of 6 selects index 1. comboWeight may have at
            // most 5 entries and symbolWeight at most symbolCount, because both index oddsTable.
            if (comboResult < comboWeight[a]) {
                for (int b = 0; b < symbolWeight.Length; b++) {
                    if (symbolResult < symbolWeight[b] && oddsTable[a][b].Count > 0) {
                        int[] temp = new int[6];
                        for (int l = 0; l < 5; l++) {
                            // Each reel takes its value from its own randomly chosen entry of the
                            // bucket.
                            temp[l] = oddsTable[a][b][Random.Range(0, oddsTable[a][b].Count)][l];
                        }
                        temp[5] = a;
                        return temp;
                    }
                    // With symbolCount 1 every outcome is five of a kind, so categories 0–3 stay
                    // empty.
                    if (oddsTable[a][b].Count == 0) {
                        Debug.LogError("Empty Array at: " + a + " " + b);
                    }
                }
            }
        }
        // Reached when a roll is at or beyond a total, or when every bucket the symbol roll
        // reaches is empty.
        return null;
    }
}
