/*
 * Simulates a poor network on a connected ClientEndPoint. NetworkQualityParameters holds a base
 * ping and a bad-channel lag, and changing UseBadChannelLag pushes the effective ping to the end
 * point's Photon simulation. NetworkQualitySimulationManager is updated with elapsed time. While
 * no bad period is running it rolls a percentage on each update, and on a hit it switches to the
 * bad-channel lag for BadChannelLag milliseconds.
 */
using System;
using Shared;

namespace Network.Client
{	
	public class NetworkQualityParameters
	{
		private int mPing;
		public Int32 Ping 
		{ 
			get 
			{
				// While the bad channel is active, the reported ping is the bad-channel lag, which
				// SetNetworkSimulation halves into incoming and outgoing lag.
				if (UseBadChannelLag)
				{
					return BadChannelLag;
				}
				return mPing;
			} 
			private set
			{
				mPing = value;
			} 
		}
		public Int32 Jitter { get; private set; }
		public Int32 BadChannelLag { get; private set; }
		public Int32 BadChannelPercent { get; private set; }
		public Boolean UseBadChannelLag { get; private set; }
		public Boolean mSimulateLags;
		
		public NetworkQualityParameters()
		{
		}
		
		public NetworkQualityParameters(Int32 ping, Int32 jitter, Int32 badChannelLag, Int32 badChannelPercent)
		{
			Ping = ping;
			Jitter = jitter;
			BadChannelLag = badChannelLag;
			BadChannelPercent = badChannelPercent;
			// Simulation is enabled only when both ping and jitter are positive, so zero jitter
			// disables lag even with a nonzero ping.
			mSimulateLags = ping > 0 && jitter > 0;
		}
		
		public void SetBadChannelLag(Boolean bFlag, ClientEndPoint cep)
		{
			// The end point is updated only on an actual change, so repeating the current flag
			// does nothing.
			Boolean needUpdate = UseBadChannelLag != bFlag;
			UseBadChannelLag = bFlag;
			if (needUpdate && cep != null)
				cep.SetNetworkSimulation(this);
		}
	}
	
	public class NetworkQualitySimulationManager
	{
		private NetworkQualityParameters mNetworkQuality;
		private ClientEndPoint mCEP;
		private Random mRrndGen = new Random();
		private DeltaTime mBadChannelTime = DeltaTime.Zero;
		
		public Int32 Ping { get { return mNetworkQuality == null ? 0 : mNetworkQuality.Ping;; } }
		public Int32 Jitter { get { return mNetworkQuality == null ? 0 : mNetworkQuality.Jitter; } }
		
		public NetworkQualitySimulationManager(ClientEndPoint cep)
		{
			mCEP = cep;
		}
		
		public void SetNetworkQualityParam(NetworkQualityParameters param)
		{	
			// Ignored unless connected.
			if (!mCEP.Connected)
				return;
			
			if (mNetworkQuality != null)
				mNetworkQuality.SetBadChannelLag(false, mCEP);
			mNetworkQuality = param;
			// param must not be null, since it is dereferenced here.
			param.SetBadChannelLag(false, mCEP);
		}
		
		public void Update(DeltaTime deltaTime)
		{
			if (mNetworkQuality == null || !mCEP.Connected)
				return;
			
			if (mBadChannelTime.MilliSeconds > 0)
			{
				mBadChannelTime -= deltaTime;
				// A bad period ends only when the remaining time drops below zero. With 500 ms
				// left and a 500 ms step, exactly 0 remains and the method returns once more; the
				// next update then rolls again.
				if (mBadChannelTime.MilliSeconds < 0)
				{
					mBadChannelTime = DeltaTime.Zero;
					if (mNetworkQuality.UseBadChannelLag)
						mNetworkQuality.SetBadChannelLag(false, mCEP);
				}
				else
				{
					return;
				}
			}
			
			if (mNetworkQuality.BadChannelPercent > 0)
			{
				// Next(0, 100) yields 0 to 99, so a BadChannelPercent of 25 hits on 25 of the 100
				// values.
				int val = mRrndGen.Next(0, 100);
				bool bLag = val < mNetworkQuality.BadChannelPercent;
				if (bLag)
					mBadChannelTime = DeltaTime.FromMiliseconds(mNetworkQuality.BadChannelLag);
				if (mNetworkQuality.UseBadChannelLag != bLag)
					mNetworkQuality.SetBadChannelLag(bLag, mCEP);
			}
		}
	}
}
