using UnityEngine;
using Shared.BinarySerializer;

namespace Pathfinding
{
}
