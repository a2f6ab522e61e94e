/*
 * Editor UI's view of abstract data, shaped like the serializer view but with what editing needs
 * added. It adds a change event on values, typed access without string round trips, enum option
 * lists, counts, removal, the type ids a list may accept, and a highlight flag on fields. Every
 * entity reports its DataType and has As methods returning it as a value, array, list or set.
 */
using System;
using System.Collections.Generic;

namespace AbstractDataUIView
{
   public interface IDataValueUI : IDataEntityUI
   {
      event Action<IDataValueUI> ValueChanged;
      AbstractData.ValueType ValueType { get; }

      // Val
      string Serialize();
      bool Deserialze(string data);

      // Helpers
      // Cast to concrete type. NULL if not available.
      IDataValueUI<TData> AsTypedValue<TData>();
      IEnumValueUI AsEnum();
   }

   // Concrete types. Faster (no serialize, ...)
   public interface IDataValueUI<TData> : IDataEntityUI, IDataValueUI
   {
      TData Data { get; }
      bool TrySetData(TData data);
   }

   // Supports enums as "1,2,4,8,16" or "first,second,third,fourth"
   public interface IEnumValueUI
   {
      string[] Options { get; }
   }

   public interface ITypedDataEntityUI : IDataEntityUI
   {
      string TypeId { get; }
   }

   public interface IDataArrayUI : ITypedDataEntityUI
   {
      AbstractData.ValueType ValueType { get; }
      int Count { get; }
      IEnumerable<IDataEntityUI> Fields { get; }
      
      IDataEntityUI TryToAppend();
      /// <summary>
      /// Arrays remove by index, while lists take the field itself through TryToRemove and report
      /// success as a bool.
      /// </summary>
      void RemoveAt(int index);
      void Clear();
   }

   public interface IDataListUI : IDataEntityUI
   {
      int Count { get; }
      IEnumerable<IListFieldContentUI> Fields { get; }
      /// <summary>
      /// String pairs naming the type ids offered when choosing what TryToAppend should add to this
      /// list.
      /// </summary>
      IEnumerable<KeyValuePair<string, string>> AllowedFieldTypeIds { get; }
      
      IListFieldContentUI TryToAppend(string typeId);
      bool TryToRemove(IListFieldContentUI field);
   }

   public interface IDataSetUI : ITypedDataEntityUI
   {
      ISetFieldContentUI GetField(string id);
      IEnumerable<KeyValuePair<string, ISetFieldContentUI>> Fields { get; }
   }

   public interface IDataEntityUI
   {
      AbstractData.DataType Type { get; }
      IDataValueUI AsValue();
      IDataArrayUI AsArray();
      IDataListUI AsList();
      IDataSetUI AsSet();
   }

   public interface IFieldContentUI
   {
      int FieldId { get; }
      bool Highlited { get; }
   }

   // List & Set
   public interface IListFieldContentUI : IFieldContentUI
   {
      ITypedDataEntityUI Data { get; }
   }

   public interface ISetFieldContentUI : IFieldContentUI
   {
      IDataEntityUI Data { get; }
   }
}
