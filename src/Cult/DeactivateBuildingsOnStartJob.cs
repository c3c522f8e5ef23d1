/*
 * After loading, disables every building except HQs and those whose type is listed in exceptions.
 */
namespace Cult {
  public class DeactivateBuildingsOnStartJob : JobDoneAfterLoad {
    public BuildingTypeDescriptor.TypesOfBuildings[] exceptions;

    protected override void MakeActivationJob() {
      foreach (var item in CGC.i.PersonManager.Buildings) {
        if (item != null && !(item is HQ) && !IsOnExceptionsList(item)) {
          item.SetBuildingEnabled(false);
        }
      }
    }

    /// <summary>
    /// This is a linear scan that returns true on the first type match. An empty array gives false.
    /// </summary>
    private bool IsOnExceptionsList(Building building) {
      foreach (var item in exceptions) {
        if (building.BuildingType == item) {
          return true;
        }
      }

      return false;
    }
  }
}
