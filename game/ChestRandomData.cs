/*
 * Per-chest-type weighted tables built by SampleSelector.GetSampleConfig. The item list holds the
 * item1 table followed by the item2 table.
 */
using System.Collections.Generic;

public class ChestRandomData {
    public List<Dictionary<string,int>> item;
    public Dictionary<string,int> itemNoSuit;

    public Dictionary<string,int> coinRange;
    public Dictionary<string,int> gemRange;
    public Dictionary<string,int> adCoinRange;
    public Dictionary<string,int> suitRange;

    public ChestRandomData() {
        item = new List<Dictionary<string, int>>();
    }
}
