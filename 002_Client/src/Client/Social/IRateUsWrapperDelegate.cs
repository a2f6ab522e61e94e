namespace Client.Social
{
    public interface IRateUsWrapperDelegate
    {
        /// <summary>
        /// Перейти в Магазин (AppStore/Google Play)
        /// </summary>
        void OpenStore();

        /// <summary>
        /// Popup окна "Понравилась игра" успешно открылся
        /// </summary>
        /// <param name="count"> сколько было до закрытия</param>
        void OnRateUsPopupShow(int count);
    }
}
