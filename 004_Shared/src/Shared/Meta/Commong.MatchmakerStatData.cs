/*
 * Collects per-basket matchmaking statistics (basket type, player count, average time) into a
 * fixed three-slot array indexed by the basket enum's integer value, and serializes that array as
 * a whole. addHoarderData replaces a slot; slots never filled stay null and are both serialized
 * and yielded by Hoarders.
 */
using System.Collections.Generic;

using Shared.Protocol;

namespace Shared.Meta
{
    /// <summary>
    /// Класс описывает статистику, упаковываемую для отображения распределения игроков 
    /// по корзинам и определения среднего времени, которое им необходимо потратить на 
    /// ожидание начала боя.
    /// </summary>
    public class MatchmakerStatData : BinarySerializer.IDataStruct
    {

        /// <summary>
        /// Класс описывает статистику по отдельной корзине матчмейкинга.
        /// </summary>
        public class MatchmakerHoarder : BinarySerializer.IDataStruct
        {
            /// <summary>
            /// Kept as int; the BasketType property casts to and from the enum, and Serialize
            /// writes the int.
            /// </summary>
            private int     _basketType;
            private int     _playersCount;
            private long    _avgTime;

            public MatchmakerHoarder( )
            {
            }

            public MatchmakerHoarder( MatchMakerBasketType type, int playersCount, long avgTime)
            {
                _basketType = (int)type;
                _playersCount = playersCount;
                _avgTime = avgTime;
            }

            public MatchMakerBasketType BasketType
            {
                get { return (MatchMakerBasketType)_basketType; }
                protected set { _basketType = (int)value; }
            }

            public int PlayersCount
            {
                get { return _playersCount; }
                protected set { _playersCount = value; }
            }

            public long AvgTime
            {
                get { return _avgTime; }
                protected set { _avgTime = value; }
            }

            #region Serializes

            /// <summary>
            /// Writes type, count, then average time; this order is the record's binary layout.
            /// </summary>
            public bool Serialize(BinarySerializer.IBinarySerializer saver)
            {
                saver.Add(ref _basketType);
                saver.Add(ref _playersCount);
                saver.Add(ref _avgTime);

                return true;
            }
            #endregion
        }

        /// <summary>
        /// Size 3 fits only basket enum values 0 to 2; any other value makes addHoarderData throw
        /// IndexOutOfRangeException.
        /// </summary>
        private MatchmakerHoarder[] _statData = new MatchmakerHoarder[3];

        public MatchmakerStatData() { }

        public void addHoarderData(MatchMakerBasketType type, int playersCount, long avgTime)
        {
            // A second call with the same type overwrites the earlier entry.
            _statData[(int)type] = new MatchmakerHoarder(type, playersCount, avgTime);
        }

        #region Serializes

        public bool Serialize(BinarySerializer.IBinarySerializer saver)
        {
            saver.Add(ref _statData);

            return true;
        }
        #endregion

        /// <summary>
        /// Returns the array itself, in enum order, including any null slots.
        /// </summary>
        public IEnumerable<MatchmakerHoarder> Hoarders { get { return _statData; } }
    }


}
