/*
 * Drives one list entry for an AI squad: its label shows the squad's specialization and state, and
 * clicking it toggles world-space debug objects for that squad. Initialize wires the path-origin
 * toggle, the button and the squad's events, then writes the first label. While the entry is
 * active, Update moves a floating label and two destination cubes with the squad and rebuilds a
 * three-point path line each frame. Switching it off destroys those objects again.
 */
using UnityEngine;
using UnityEngine.UI;
using Cult.AI;
using Cult.Helper;

namespace Cult
{
  internal class AiSquadInfo : MonoBehaviour
  {
    internal enum EButtonState
    {
      Active,
      Inactive,
    }

    Text _text;

    AiSquad _aiSquad;

    string _currentSpecialization;
    string _currentState;

    EButtonState _buttonState;

    Image _image;

    Button _button;

    PersonManager _personManager;

    GameObject _worldText;
    GameObject _finalDestinationCube;
    GameObject _partialDestinationCube;
    LineRenderer _pathRenderer;

    Vector3[] _path;
    EPathOrigin _pathOrigin;

    /// <summary>
    /// Order matters: InitializeFields fills _button and _text, which the listener registration and
    /// SetSquadInfo then use.
    /// </summary>
    internal void Initialize(AiSquad aiSquad, PathOriginToggle pathOriginToggle)
    {
      InitializeFields(aiSquad, pathOriginToggle);
      RegisterOnButtonClicked();
      RegisterOnAiSquadEvents();

      SetSquadInfo();
    }

    void InitializeFields(AiSquad aiSquad, PathOriginToggle pathOriginToggle)
    {
      _text = GetComponentInChildren<Text>();

      _aiSquad = aiSquad;

      // The first origin is copied from the toggle, and later toggles overwrite it through
      // ChangePathOrigin, so the next UpdatePath uses the new choice.
      _pathOrigin = pathOriginToggle.PathOrigin;
      pathOriginToggle.OnToggle += ChangePathOrigin;

      _currentSpecialization = _aiSquad.SquadSpecialization.ToString();
      _currentState = _aiSquad.SquadState.ToString();
      _buttonState = EButtonState.Inactive;
      _image = GetComponent<Image>();
      _button = GetComponent<Button>();
      _personManager = CGC.i.PersonManager;

    }

    void ChangePathOrigin(EPathOrigin pathOrigin)
    {
      _pathOrigin = pathOrigin;
    }

    void RegisterOnButtonClicked()
    {
      _button.onClick.AddListener(OnButtonClicked);
    }

    /// <summary>
    /// _buttonState records whether the debug objects currently exist, so each click either creates
    /// or destroys them.
    /// </summary>
    void OnButtonClicked()
    {
      if (_buttonState == EButtonState.Active)
      {
        DisableDebug();
      }
      else
      {
        EnableDebug();
      }
    }

    void DisableDebug()
    {
      _buttonState = EButtonState.Inactive;
      _image.color = Color.white;
      DisableText();
      DestroyPathGizmos();
    }

    void DisableText()
    {
      if (_worldText != null)
      {
        Destroy(_worldText);
      }
    }

    void DestroyPathGizmos()
    {
      if (_finalDestinationCube != null)
      {
        Destroy(_finalDestinationCube);
      }

      if (_partialDestinationCube != null)
      {
        Destroy(_partialDestinationCube);
      }

      if (_pathRenderer != null)
      {
        Destroy(_pathRenderer.gameObject);
      }
    }

    /// <summary>
    /// Update dereferences the objects made here whenever _buttonState is Active, so the state
    /// change and the spawning belong together.
    /// </summary>
    void EnableDebug()
    {
      _buttonState = EButtonState.Active;
      _image.color = Color.green;

      MoveCameraToSquad();

      EnableText();
      SpawnPathGizmos();
    }

    void MoveCameraToSquad()
    {
      _personManager.MoveCameraToPosition(_aiSquad.Squad.MassCenter);
    }

    void EnableText()
    {
      // The floating label takes the specialization current at click time; later changes reach
      // only the list entry's text.
      _worldText = GizmosHelper.CreateText(gameObject, $"{_currentSpecialization}", Color.white, 0);
    }

    void SpawnPathGizmos()
    {
      _finalDestinationCube = GizmosHelper.CreateCubeMesh($"{_aiSquad.name} {_currentSpecialization} final destination", _aiSquad.FinalDestination, Color.green);
      _partialDestinationCube = GizmosHelper.CreateCubeMesh($"{_aiSquad.name} {_currentSpecialization} partial destination", _aiSquad.PartialDestination, Color.yellow);

      _pathRenderer = GizmosHelper.CreateLine(true, transform, $"{_aiSquad.name} {_currentSpecialization} path");
      // Three positions match the three-element array UpdatePath builds; they are not pushed here,
      // so the line gets its points on the next Update.
      _pathRenderer.positionCount = 3;
      UpdatePath();
    }

    void UpdatePath()
    {
      // Each point is lifted two units, e.g. a mass center at (5, 0, 5) becomes (5, 2, 5); the
      // start is the mass center or the member closest to the final destination.
      if (_pathOrigin == EPathOrigin.SquadMassCenter)
      {
        _path = new Vector3[] { _aiSquad.Squad.MassCenter + Vector3.up * 2, _aiSquad.PartialDestination + Vector3.up * 2, _aiSquad.FinalDestination + Vector3.up * 2 };
      }
      else
      {
        _path = new Vector3[] { _aiSquad.ClosestMemberToFinalDestination.Position + Vector3.up * 2, _aiSquad.PartialDestination + Vector3.up * 2, _aiSquad.FinalDestination + Vector3.up * 2 };
      }
    }

    void RegisterOnAiSquadEvents()
    {
      // State changes refresh the state part of the label, while counter-attack end and
      // specialization change both re-read the specialization.
      _aiSquad.OnStateChanged += UpdateState;
      _aiSquad.OnCounterAttackEnd += SetNormalState;
      _aiSquad.OnSpecializationChanged += SetNormalState;
    }

    void SetSquadInfo(string additionalInfo = "")
    {
      _text.text = $"{_currentSpecialization} - {_currentState} {additionalInfo}";
    }

    void UpdateState()
    {
      _currentState = _aiSquad.SquadState.ToString();
      SetSquadInfo();
    }

    void SetCounterAttack()
    {
      SetSquadInfo(" COUNTER ATTACK");
    }
    void SetNormalState()
    {
      _currentSpecialization = _aiSquad.SquadSpecialization.ToString();
      SetSquadInfo();
    }

    /// <summary>
    /// Unsubscribes from the squad and the button so they keep no reference to this destroyed
    /// component.
    /// </summary>
    void OnDestroy()
    {
      _aiSquad.OnStateChanged -= UpdateState;
      _aiSquad.OnCounterAttackEnd -= SetNormalState;
      _aiSquad.OnSpecializationChanged -= SetNormalState;
      _button.onClick.RemoveListener(OnButtonClicked);
    }

    void Update()
    {
      if (_buttonState == EButtonState.Active)
      {
        // The label hovers ten units above the squad's mass center, and the cubes follow the
        // current destinations.
        _worldText.transform.position = _aiSquad.Squad.MassCenter + Vector3.up * 10;
        _finalDestinationCube.transform.position = _aiSquad.FinalDestination;
        _partialDestinationCube.transform.position = _aiSquad.PartialDestination;
        UpdatePath();
        _pathRenderer.SetPositions(_path);
      }
    }
  }
}
