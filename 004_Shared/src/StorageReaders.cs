/*
 * Shared helpers for the StorageItemReader classes: the warning a checked read logs when it gets
 * no value from an item.
 */
public static class StorageReaders
{
    //! сообщить, что ридер не смог прочесть значение из предмета (item может быть null)
    public static void warningFailedToRead(StorageItemReaderBase reader, StorageItem item)
    {
        if (item == null)
        {
            Log.w("{0}: no storage item to read", reader.GetType().Name);
        }
        else
        {
            Log.w("{0}: failed to read storage item '{1}' ({2})", reader.GetType().Name, item.Name, item.Datatag());
        }
    }
}
