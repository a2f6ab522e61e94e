using UnityEngine;
using Pathfinding;
using Geom2d;
using NewAI;

#pragma warning disable 0168
#pragma warning disable 0219
#pragma warning disable 219
#pragma warning disable 168

namespace SharedCore.Pathfinding
{
}
