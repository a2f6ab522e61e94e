/*
 * Contract pairing a platform support check with showing the rating popup.
 */
namespace Services.RateUs {
public interface IRateUs {
	bool		IsRateUsSuported();
	void		ShowRateUsPopup();
}
}
