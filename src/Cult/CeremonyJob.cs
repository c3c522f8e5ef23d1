/*
 * Stages a meeting between two characters near the prophet. Activation teleports shereen to a
 * start point if she is far away, plays a promotion animation on people around the prophet, and
 * orders her to walk to a spot beside him. Update then keeps her walking and, once she has stayed
 * close for a second, activates the base job a second time and sets finished.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace Cult {
  public class CeremonyJob : Job {
    [Required]
    public OnMapObject shereen;

    [Required]
    public OnMapObject prophet;

    [Required]
    public GameObject shereenStartingPosition;

    internal bool finished;

    private Vector3 _targetPosition;
    private float _lastOrderTime;
    private PersonObject _shereenObject;
    private bool _gotInPosition;
    private float _gotInPositionTime;
    
    public override void activate() {
      if (shereen != null && prophet != null && shereenStartingPosition != null) {
        // Distance over 100 units counts as far, so she is teleported to shereenStartingPosition
        // first.
        if ((shereen.transform.position - prophet.transform.position).magnitude > 100) {
          CGC.i.PlayersControler.localPlayer.CheatTeleportToLocation(shereenStartingPosition.transform.position, shereen);
        }
        foreach (PersonObject nearbyPerson in CGC.i.PersonManager.Persons) {
          // A squared distance of 2500 means people within 50 units of the prophet, leaving out
          // the two main characters.
          if ((nearbyPerson.transform.position - prophet.transform.position).sqrMagnitude < 2500 && nearbyPerson != prophet &&
              nearbyPerson != shereen) {
            nearbyPerson.StartAnimation(EAnimationParameter.Promotion);
          }
        }

        // The spot is 4 units from the prophet toward shereen. For example, prophet at (0,0,0) and
        // shereen at (10,0,0) gives (4,0,0).
        _targetPosition = prophet.transform.position + (shereen.transform.position - prophet.transform.position).normalized * 4;
        _shereenObject = shereen as PersonObject;
        if (_shereenObject != null) {
          _shereenObject.person.OrderStrategy = new MoveToPositionStrategy(_shereenObject.person, _targetPosition);
        }
      }
      base.activate();
    }

    private void Update() {
      if (!finished && _shereenObject != null) {
        // A squared distance of 400 means more than 20 units away. The destination is reissued at
        // most once per second, and only while she is standing still.
        if ((_shereenObject.transform.position - _targetPosition).sqrMagnitude > 400) {
          if (CGC.time - _lastOrderTime >= 1) {
            _lastOrderTime = CGC.time;
            if (_shereenObject != null && !_shereenObject.IsMoving) {
              _shereenObject.MovementCommander.NewDestination(_targetPosition);  
            }
          }
        } else {
          if (!_gotInPosition) {
            _gotInPosition = true;
            _gotInPositionTime = CGC.time;
          }

          // The one-second hold counts from her first frame within 20 units. Moving back out does
          // not reset _gotInPosition.
          if (CGC.time - _gotInPositionTime >= 1) {
            base.activate();
            finished = true;
          }
        }
      }
    }
  }
}
