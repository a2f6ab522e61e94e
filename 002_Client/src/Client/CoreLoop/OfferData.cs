/*
 * Wraps a server offer for the client and tracks its display state. Update stores the offer, sets
 * the banner path and raises a one-shot freshness flag that IsActual clears. The shown flag lives
 * in PlayerPrefs, so IsNew and ConfirmShow share it across sessions.
 */
namespace Client.CoreLoop
{
	using UnityEngine;
	using WWWLoading;
	using Shared.Meta.Offers;
	using static Shared.Meta.ItemMall;

    public sealed class OfferData : IOfferData
    {
        /// <summary>
        /// Offer id 42 gives the key "SHOWN_OFFER_42".
        /// </summary>
        private const string OFFER_IS_SHOWN = "SHOWN_OFFER_{0}";

        private string       _bannerPath;
		private Offer		 _specialOffer;
        private bool         _isActual;
        
		public OfferData(Offer offer)
        {
            Update(offer);
        }

		public long OfferId
		{
			get
			{
				return _specialOffer.OfferId;
			}
		}

		public int ExpireDate
		{
			get
			{
				return _specialOffer.ExpireDate;
			}
		}

        public string Banner
        {
            get
            {
                return _bannerPath;
            }
        }

		public string InAppProductId
		{
			get
			{
				return _specialOffer.InAppProductId;
			}
		}

		public Product Product
		{
			get
			{
				return _specialOffer.Product;
			}
		}

		public bool IsNew
		{
			get
			{
				string key = string.Format(OFFER_IS_SHOWN, OfferId);
				if (PlayerPrefs.HasKey(key)) 
				{
					// A missing key or a stored 0 means new; ConfirmShow stores 1.
					return PlayerPrefs.GetInt(key) == 0;
				}	

				return true;
			}
		}
		
		public void Update(Offer offer)
		{
			_specialOffer = offer;
            _isActual = true;

			// A null or empty banner leaves Banner null.
			if (string.IsNullOrEmpty(_specialOffer.Banner))
			{ 
				_bannerPath = null;
				return;
			}

			if (DataLoader.GetResourceLocation(_specialOffer.Banner) == DataLoader.ResourceLocation.WWW)
			{
				_bannerPath = DataLoader.GetRuntimeDefinedURL(_specialOffer.Banner);
			}
			else 
			{
				_bannerPath = _specialOffer.Banner;
			}
		}
		
		public void ConfirmShow()
		{
			string key = string.Format(OFFER_IS_SHOWN, OfferId);
			// An existing key is kept as is and not saved again.
			if (PlayerPrefs.HasKey(key)) 
			{
				return;
			}

			PlayerPrefs.SetInt(key, 1);
			PlayerPrefs.Save();
		} 

        public bool IsActual()
        {
            // This is true only on the first call after each Update, including the one in the
            // constructor.
            var result = _isActual;
            _isActual = false;

            return result;
        }

        public void ConfirmLoad()
        {
        }
    }
}
