using UnityEngine;
using Shared.BinarySerializer;
using Pathfinding.Tools;

namespace Pathfinding
{
}
