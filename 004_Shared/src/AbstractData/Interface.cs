/*
 * Names the value kinds and container kinds that abstract data can take. It also declares field
 * wrappers that pair a numeric field id with the entity held in a list or set.
 */
using System;
using System.Collections.Generic;

namespace AbstractData
{
   public interface IDataFormatUpdater
   {
      void UpdateDataFormat();
   }

   #region GETTERS

   // Element gets stack value into appropriate value
   public enum ValueType
   {
      Bool,
      Byte,
      Short,
      Int,
      Float,
      Double,
      String,
      Enum,
      Guid,
      FolderPath,
      Color32,
      DeltaTime,
      UnityAsset,
      UnityTexture,
      EnumsMask,
   };

   public enum DataType
   {
      Value,
      Array,
      List,
      Set,
   };

   public interface IFieldContent
   {
      int FieldId { get; }
   }

   // List & Set
   public interface IListFieldContent : IFieldContent
   {
      TypedDataEntity Data { get; }
   }

   public interface ISetFieldContent : IFieldContent
   {
      /// <summary>
      /// Set fields hold untyped DataEntity values plus a serializable flag, while list fields
      /// always hold typed entities.
      /// </summary>
      bool IsSerializable { get; }
      DataEntity Data { get; }
   }

   #endregion GETTERS
}
