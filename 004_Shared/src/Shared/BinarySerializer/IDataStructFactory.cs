using System;

namespace Shared.BinarySerializer {
	public interface IDataStructFactory {
		//Check if all RPC supported will send model indexes
		bool SerialiseModelIndex();

		//Get unique index for every model. Index value serialised in BaseModel.TYPE_ID
		int? GetIndexForModel(Type modelType);

		//Create all models with unique id-s.
		//Lesser bandwitch consumtion, because serialize will write byte instead of strin for model type.
		object CreateDataStruct(int modelIndex);

		//use reflection. Bad performance, but can create any model.
		object CreateDataStruct(Type modelType);
	}
}
