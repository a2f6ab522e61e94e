/*
 * Holds the pair of artefacts picked for a hero at battle start; either one may be null.
 */
namespace Shared.Battle.Artefacts
{
    /// <summary>
    /// Первый артефакт будет с большей вероятностью использован в бою.
    /// </summary>
  public struct RecommendedArtefacts
  {
    private IPlayerArtefact mArtefact1;
    private IPlayerArtefact mArtefact2;

      public RecommendedArtefacts(IPlayerArtefact a1, IPlayerArtefact a2)
      {
          mArtefact1 = a1;
          mArtefact2 = a2;
      }

      public IPlayerArtefact First { get { return mArtefact1; } }

      public IPlayerArtefact Second { get { return mArtefact2; } }

      /// <summary>
      /// Changes the struct in place, so it has an effect only when called on a variable, not on a
      /// copy.
      /// </summary>
      public void Setup(IPlayerArtefact a1, IPlayerArtefact a2)
      {
          mArtefact1 = a1;
          mArtefact2 = a2;
      }
  }
}
