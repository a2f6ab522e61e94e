/*
 * The prices of a hero or skin slot (roster, item mall). The slot infos only carry it; no file reads
 * a member of it yet.
 */
namespace Client.UI
{
    public struct SlotInfoPricesData
    {
    }
}
