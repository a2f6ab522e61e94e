using UnityEngine;

namespace Pathfinding
{
}
