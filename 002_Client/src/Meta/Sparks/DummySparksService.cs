/*
 * Fills the shared sparks data once, at construction, with one entry per described spark at a
 * fixed level and zero count. After that it does no network work: activation and deactivation do
 * nothing. Every service call reports immediate success and ignores its spark, hero and battle
 * arguments. No method ever calls onFail.
 */
using Client.CoreLoop;
using Meta;
using Meta.Client.Network;
using MetaGame;
using Shared.CommonData;
using Shared.Meta;
using Shared.Protocol.PlayerContext;
using System;
using System.Linq;

namespace Meta.Sparks {
  // Публичные методы этого класса не должны делать ничего, так как он нужен исключительно для тестирования в редакторе.
  public class DummySparksService : ISparksService, Meta.MetaContext.IMetaService {
    /// <summary>
    /// Level given to every generated spark entry, regardless of its description.
    /// </summary>
    private const int DEFAULT_SPARKS_LEVEL = 100;

    private IReadOnlyBindType<ISparksData> _sparksData;
    private ISparksDescriptions _sparksDescriptions;

    /// <summary>
    /// The data is filled here, so the descriptions must already list their sparks and
    /// sparksData.Get() must return a usable object when the service is built.
    /// </summary>
    public DummySparksService(IReadOnlyBindType<ISparksData> sparksData, ISparksDescriptions sparksDescriptions) {
      _sparksData = sparksData;
      _sparksDescriptions = sparksDescriptions;

      FillDummySparksData();
    }

    #region IMetaService implementation

    void Meta.MetaContext.IMetaService.Activate(IMetaNetwork metaNetwork) {

    }

    void Meta.MetaContext.IMetaService.Deactivate() {

    }

    #endregion

    #region ISparksService implementation

    void ISparksService.UpgradeSpark(short sparkId, Action onSuccess, Action<MetaGame.Error> onFail) {
      if (onSuccess != null) {
        onSuccess();
      }
    }

    void ISparksService.UnlockSpark(short sparkId, Action onSuccess, Action<MetaGame.Error> onFail) {
      if (onSuccess != null) {
        onSuccess();
      }
    }

    /// <summary>
    /// onSuccess receives null instead of a ClientMessage, so callers that read the message must
    /// tolerate null.
    /// </summary>
    void ISparksService.ChooseSparkForBattle(BattleType battleType, short heroId, short sparkId, Action<ClientMessage> onSuccess, Action<ClientMessage> onFail) {
      if (onSuccess != null) {
        onSuccess(null);
      }
    }

    #endregion

    #region Private methods

    private void FillDummySparksData() {
      // AllSparks is enumerated twice, once to size the array and once to fill it, so both passes
      // must yield the same sparks.
      var sparksCount = _sparksDescriptions.AllSparks.Count();
      var sparks      = new Spark[sparksCount];
      var i           = 0;

      foreach (var sparkDescription in _sparksDescriptions.AllSparks) {
        sparks[i] = new Spark() {
          Count         = 0,
          DescriptionId = sparkDescription.Id,
          Level         = DEFAULT_SPARKS_LEVEL
        };

        i++;
      }

      // The whole array is handed over in a single Update call rather than one spark at a time.
      _sparksData.Get().Update(sparks);
    }

    #endregion
  }
}
