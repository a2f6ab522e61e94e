/*
 * Type tags of storage items. Every item carries one, and FolderItems matches on it together with
 * the name when it looks up or replaces an item. The XML form does not store these values: it
 * names each element by the item's Datatag string instead.
 */
public enum eStags
{
    eSTAG_FOLDER,
    eSTAG_STR,
    eSTAG_INT,
    eSTAG_FLOAT,
}
