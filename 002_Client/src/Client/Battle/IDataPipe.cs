/*
 * A pipe that takes values pushed in as one type and pops them out as another.
 */
namespace Client.Battle
{
    interface IDataPipe<FromT, ToT>
    {
        void Push(FromT data);
        bool Pop(out ToT data);
    }
}
