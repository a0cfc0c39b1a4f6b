/*
 * DailyPrizeItem is a plain record pairing a daily prize's id and title with a gold amount.
 */
using System.Xml.Serialization;

public class DailyPrizeItem
{
    public int id { get; set; }
    public string title { get; set; }
    public int gold { get; set; }
}
