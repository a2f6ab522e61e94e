/*
 * Request naming a unit and a session; Serialize writes or reads UnitID and then SessionID, always
 * in that order.
 */
using System;
using Shared;
using Shared.BinarySerializer;

namespace Shared.Protocol
{
    /// <summary>
    /// Запрос на включение дополнительной статистики
    /// </summary>
    public class StatisticIdRequest : IDataStruct
    {
        public string UnitID;
        public string SessionID;

        public StatisticIdRequest()
        {
        }

        public StatisticIdRequest(string unitId, string sessionId)
        {
            UnitID = unitId;
            SessionID = sessionId;
        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref UnitID);
            dst.Add(ref SessionID);
            return true;
        }

        /// <summary>
        /// Null and empty strings are both rejected, so a request made with the parameterless
        /// constructor fails until both fields are filled.
        /// </summary>
        public bool Validate()
        {
            return !String.IsNullOrEmpty(UnitID) && !String.IsNullOrEmpty(SessionID);
        }
    }
}
