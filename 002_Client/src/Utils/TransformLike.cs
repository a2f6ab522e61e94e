/*
 * Wraps one of three sources of a position and rotation behind a common interface: a Unity
 * Transform, a transform provider, or fixed values. Position and Rotation read the source on each
 * access, so the first two track movement while the fixed form never changes. An offset set later
 * is added to Position only.
 */
using Visual;

namespace Utils
{
	using UnityEngine;

	public struct TransformLike
	{
		private readonly SourceType mType;
		private readonly Transform mTransform;
		private readonly IVisualObjectTransformProvider mTransformProvider;
		private readonly Vector3 mPosition;
		private readonly Quaternion mRotation;
		private Vector3 mOffset;
		/// <summary>
		/// Set by every constructor, so false marks a default-constructed value with no source.
		/// </summary>
		private bool mIsInited;

		public TransformLike(Transform t)
		{
			this.mType = SourceType.UnityTransform;
			this.mTransform = t;
			this.mTransformProvider = null;
			this.mPosition = new Vector3();
			this.mRotation = new Quaternion();
			this.mOffset = Vector3.zero;
			this.mIsInited = true;
		}

		public TransformLike(IVisualObjectTransformProvider t)
		{
			this.mType = SourceType.TransformProvider;
			this.mTransform = null;
			this.mTransformProvider = t;
			this.mPosition = new Vector3();
			this.mRotation = new Quaternion();
			this.mOffset = Vector3.zero;
			this.mIsInited = true;
		}

		public TransformLike(Vector3 p, Quaternion r)
		{
			this.mType = SourceType.FixedTransform;
			this.mTransform = null;
			this.mTransformProvider = null;
			this.mPosition = p;
			this.mRotation = r;
			this.mOffset = Vector3.zero;
			this.mIsInited = true;
		}

		/// <summary>
		/// Fixed position with identity rotation.
		/// </summary>
		public TransformLike(Vector3 p) : this(p, Quaternion.identity) {}

		public bool IsInited { get { return mIsInited; } }

		public Vector3 Position
		{
			get
			{
				Vector3 pos; 
				switch (mType)
				{
					case SourceType.UnityTransform:
						pos = mTransform.position;
						break;
					case SourceType.TransformProvider:
						pos = mTransformProvider.Position;
						break;
					case SourceType.FixedTransform:
						pos = mPosition;
						break;
					default:
						global::Log.e("Invalid TransformLikeType {0}", mType);
						pos = Vector3.zero;
						break;
				}
				// The offset is added in world space and does not turn with Rotation.
				return pos + mOffset;
			}
		}

		public Quaternion Rotation
		{
			get
			{
				switch (mType)
				{
					case SourceType.UnityTransform:
						return mTransform.rotation;
					case SourceType.TransformProvider:
						return mTransformProvider.Rotation;
					case SourceType.FixedTransform:
						return mRotation;
					default:
						global::Log.e("Invalid TransformLikeType {0}", mType);
						return Quaternion.identity;
				}
			}
		}

		/// <summary>
		/// Because this is a struct, only the copy the method is called on gets the offset; copies
		/// made earlier keep theirs.
		/// </summary>
		public void SetOffset(Vector3 offset)
		{
			mOffset = offset;
		}

		private enum SourceType
		{
			UnityTransform,
			TransformProvider,
			FixedTransform,
		}
	}

}
