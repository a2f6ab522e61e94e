/*
 * The design data of all artefacts (IArtefactsDescriptions): each artefact's description by its
 * id, and the tuning constants of the artefact ranking (0 for a constant the data does not set).
 * The resource system fills it from the artefacts data; empty when there is none.
 */
using System.Collections.Generic;

namespace Shared.CommonData
{
	public class ArtefactsDescriptions : IArtefactsDescriptions
	{
		private readonly Dictionary<short, IArtefactData> mArtefacts = new Dictionary<short, IArtefactData>();
		private readonly Dictionary<ArtefactConstant, float> mConstants = new Dictionary<ArtefactConstant, float>();

		public ArtefactsDescriptions()
		{
		}

		public ArtefactsDescriptions(IDictionary<short, IArtefactData> artefacts, IDictionary<ArtefactConstant, float> constants)
		{
			if (artefacts != null)
			{
				foreach (var pair in artefacts)
					mArtefacts[pair.Key] = pair.Value;
			}
			if (constants != null)
			{
				foreach (var pair in constants)
					mConstants[pair.Key] = pair.Value;
			}
		}

		public IEnumerable<IArtefactData> AllArtefacts
		{
			get { return mArtefacts.Values; }
		}

		public IArtefactData GetDescription(short id)
		{
			IArtefactData data;
			return mArtefacts.TryGetValue(id, out data) ? data : null;
		}

		public float GetConstantValue(ArtefactConstant constant)
		{
			float value;
			return mConstants.TryGetValue(constant, out value) ? value : 0f;
		}
	}
}
