using System.Runtime.Serialization;

namespace IO.Swagger.Model
{
    /// <summary>
    /// Special Offer Event: When a player views a Special Offer
    /// </summary>
    [DataContract(Name = "SpecialOfferEvent")]
    public class SpecialOfferEvent : ClientEvent
    {
        /// <summary>
        /// In-game language as string, e.g. &#39;English&#39;
        /// </summary>
        /// <value>In-game language as string, e.g. &#39;English&#39;</value>
        [DataMember(Name = "currentLanguage", EmitDefaultValue = false)]
        public string CurrentLanguage { get; set; }
        /// <summary>
        /// In App Productid for product in special offer.
        /// </summary>
        /// <value>In App Productid for product in special offer.</value>
        [DataMember(Name = "inAppProductId", EmitDefaultValue = false)]
        public string InAppProductId { get; set; }
        /// <summary>
        /// The tag of a product being viewed (e.g,  &#39;LavaCake&#39; for special offer;
        /// </summary>
        /// <value>The tag of a product being viewed (e.g,  &#39;LavaCake&#39; for special offer;</value>
        [DataMember(Name = "productTag", EmitDefaultValue = false)]
        public string ProductTag { get; set; }
        /// <summary>
        /// Check is the ui window has been clicked or not
        /// </summary>
        /// <value>Check is the ui window has been clicked or not</value>
        [DataMember(Name = "isClick", EmitDefaultValue = false)]
        public bool IsClick { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="SpecialOfferEvent" /> class.
        /// </summary>
        public SpecialOfferEvent()
        {
        }
    }
}
