/*
 * Serializer's view of abstract data. Each entity reports its DataType and has As methods
 * returning it as a value, array, list or set. Values convert to and from strings, and typed
 * entities carry a type id and a FinishDeserialization step.
 */
using System;
using System.Collections.Generic;

namespace AbstractDataSerializerView
{
   #region IDataEntity
   public interface IDataEntity
   {
      AbstractData.DataType Type { get; }
      IDataValue AsValue();
      IDataArray AsArray();
      IDataList AsList();
      IDataSet AsSet();
   }

   public interface IDataValue : IDataEntity
   {
      string Serialize();
      bool Deserialze(string data);
   }

   public interface ITypedDataEntity : IDataEntity
   {
      string TypeId { get; }
      void FinishDeserialization();
   }

   public interface IDataArray : ITypedDataEntity
   {
      IEnumerable<IDataValue> Fields { get; }
      
      IDataValue TryToAppend();
      void Clear();
   }

   public interface IDataList : IDataEntity
   {
      IEnumerable<IListFieldContent> Fields { get; }
      
      /// <summary>
      /// Unlike an array, a list is not itself typed, so each appended item names its type id and
      /// carries its own TypeId.
      /// </summary>
      IListFieldContent TryToAppend(string typeId);
      void Clear();
   }

   public interface IDataSet : ITypedDataEntity
   {
      ISetFieldContent GetField(string id);
      /// <summary>
      /// Set fields are keyed by string id and can be read one at a time through GetField or all
      /// together as pairs.
      /// </summary>
      IEnumerable<KeyValuePair<string, ISetFieldContent>> Fields { get; }
   }

   #endregion IDataEntity

   #region FIELDS
   public interface IFieldContent
   {
      int FieldId { get; }
   }

   // List & Set
   public interface IListFieldContent : IFieldContent
   {
      ITypedDataEntity Data { get; }
   }

   public interface ISetFieldContent : IFieldContent
   {
      bool IsSerializable { get; }
      IDataEntity Data { get; }
   }

   #endregion FIELDS
}
