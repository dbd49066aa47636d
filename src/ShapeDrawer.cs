using UnityEngine;
using UnityEngine.InputSystem;
using System.Collections.Generic;
using System.IO;
using UnityEngine.InputSystem.Utilities;
using PDollarGestureRecognizer;

/// <summary>
/// Manages drawing shapes when the player uses their mouse after a draw token is consumed.
/// Also manages recognition using a third-party point-cloud recognition library.
/// </summary>
public class ShapeDrawer : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private PlayerController player;
    [SerializeField] private GameObject linePrefab;
    [SerializeField] private GameObject shapeScaler;
    [SerializeField] private GameObject pen;

    [SerializeField] private InputActionAsset inputActionMap;

    public static ShapeDrawer Instance;

    // Draw set-up.
    private bool inDrawMode = false;
    private bool canDraw = false;
    private LineRenderer currShape;
    private List<LineRenderer> shapes;
    [SerializeField]
    private float passingScore = 0.8f;
    /// <summary>
    /// True while Draw was already held on the previous Update, so only the first pressed frame
    /// starts a new stroke.
    /// </summary>
    bool pressing = false;

    InputAction draw;
    InputAction drawVector;

    /// <summary>
    /// Pen position in screen pixels. Each frame's DrawDirection value is added to it as-is.
    /// </summary>
    Vector2 drawPoint = new Vector2(0, 0);

    // Training set for pattern recognition.
    private List<PDollarGestureRecognizer.Gesture> trainingSet = new List<PDollarGestureRecognizer.Gesture>();

    // Shape draw events.
    public event DrawEvent OnDragged;
    public event DrawEvent OnMovedWithoutDrag;
    public event CanvasEvent OnEnterCanvas;
    public event CanvasEvent OnExitCanvas;

    // Kanji recognition events.
    public event KanjiEvent OnKanjiDrawn;

    #region Lifecycle
    private void OnEnable()
    {
        // Set on every enable, so the most recently enabled drawer is the one used.
        Instance = this;
        SetupInputActions();

        // Lock the cursor while drawing.
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;

        // PlayerController.Instance must already exist here. canDraw starts false, so drawing
        // stays off until OnLevelRestart first fires.
        PlayerController.Instance.OnLevelRestart += EnableDrawing;
        PlayerController.Instance.OnLevelComplete += DisableDrawing;
        PlayerController.Instance.OnLevelFail += DisableDrawing;
    }

    private void Start()
    {
        shapes = new List<LineRenderer>();

        // Recognizes shape files from the persistent data forlder.
        string[] filePaths = Directory.GetFiles(Application.persistentDataPath, "*.xml");

        // Every .xml file in the folder becomes a template, and its class name is the phrase
        // broadcast on a match. With no files the set stays empty.
        foreach (string file in filePaths)
        {
            // Train the recognizer on the shapes in the persistent data folder.
            trainingSet.Add(GestureIO.ReadGestureFromFile(file));
        }
    }

    private void Update()
    {
        if (!inDrawMode) return;


        // Explicitly polling the action.
        if (draw.IsPressed())
        {
            // The first pressed frame only creates the stroke and points are added from the next
            // frame on, so currShape is always set before Drag writes to it.
            if (!pressing)
            {
                CreateNewShape();
                pressing = true;
            }
            else
            {
                Drag();
            }
        }
        else
        {
            // The pen keeps moving while the button is up, so the next stroke begins where the pen
            // rests.
            MoveWithoutDrag();
            pressing = false;
        }
    }

    private void SetupInputActions()
    {
        // Establish the needed action maps.
        draw = inputActionMap.FindAction("Draw", throwIfNotFound: false);
        drawVector = inputActionMap.FindAction("DrawDirection", throwIfNotFound: false);
    }
    #endregion

    #region Enter/Exit
    public void EnterDrawMode(InputAction.CallbackContext val)
    {
        if (!canDraw) return;

        // Keyboard-bound triggers start at the cursor. Others start at a fixed quarter-screen
        // point, e.g. (480, 270) on 1920x1080.
        if (val.control.path.StartsWith("/Keyboard"))
        {
            drawPoint = Input.mousePosition;
        }
        else
        {
            drawPoint = new Vector2(Screen.width / 4f, Screen.height / 4f);
        }

        inDrawMode = true;
        pen.SetActive(true);

        Vector3 worldPoint = Camera.main.ScreenToWorldPoint(drawPoint);
        // Flattened to z = 0 so the pen sits on the gameplay plane.
        worldPoint.z = 0;
        pen.transform.position = worldPoint;

        OnEnterCanvas?.Invoke();
    }

    private void ExitDrawMode()
    {
        inDrawMode = false;
        pen.SetActive(false);
        // Strokes are destroyed on every exit, so each session starts on an empty canvas.
        ForceWipe();
        OnExitCanvas?.Invoke();
    }
    #endregion

    #region Drawing
    /// <summary>
    /// Update a line renderer based on current drawing input.
    /// </summary>
    public void Drag()
    {
        Vector2 delta = drawVector.ReadValue<Vector2>();
        // A zero delta adds no point, so holding still does not stack duplicate vertices.
        if (delta == Vector2.zero) return;

        drawPoint += delta;
        OnDrag(drawPoint);
    }

    public void OnDrag(Vector2 nextPoint)
    {
        Vector3 worldPoint = Camera.main.ScreenToWorldPoint(nextPoint);
        worldPoint.z = 0;

        pen.transform.position = worldPoint;
        // One vertex is appended per frame in which the pen moved.
        currShape.positionCount++;
        currShape.SetPosition(currShape.positionCount - 1, worldPoint);
        OnDragged?.Invoke(worldPoint);
    }


    /// <summary>
    /// When drag is inactive, update the position of the drawing point.
    /// </summary>
    public void MoveWithoutDrag()
    {
        Vector2 delta = drawVector.ReadValue<Vector2>();
        if (delta == Vector2.zero) return;
        drawPoint += delta;

        Vector3 worldPoint = Camera.main.ScreenToWorldPoint(drawPoint);
        worldPoint.z = 0;

        pen.transform.position = worldPoint;

        OnMovedWithoutDrag?.Invoke(worldPoint);
    }

    /// <summary>
    /// Creates a new shape when drag begins.
    /// </summary>
    public void CreateNewShape()
    {
        GameObject shapeObj = Instantiate(linePrefab, shapeScaler.transform);
        currShape = shapeObj.GetComponent<LineRenderer>();
        shapes.Add(currShape);
    }
    #endregion
    #region Erasing
    /// <summary>
    /// Clears the canvas but stays in draw mode. Ignored outside draw mode.
    /// </summary>
    public void Wipe(InputAction.CallbackContext val)
    {
        if (!inDrawMode) return;

        for (int i = 0; i < shapes.Count; i++)
        {
            Destroy(shapes[i].gameObject);
        }
        shapes.Clear();
    }

    /// <summary>
    /// Same as Wipe without the draw-mode check, so exits always clear.
    /// </summary>
    private void ForceWipe()
    {
        for (int i = 0; i < shapes.Count; i++)
        {
            Destroy(shapes[i].gameObject);
        }
        shapes.Clear();
    }
    #endregion
    #region Recognizing

    /// <summary>
    /// Called when the user presses the Recognize input while in draw mode. Compares the drawn input to a reference library for a match.
    /// </summary>
    public void Recognize(InputAction.CallbackContext val)
    {
        if (!inDrawMode) return;

        // Collect all points drawn on the current canvas as Points for the third-party recognizer.
        List<PDollarGestureRecognizer.Point> allPointList = new List<PDollarGestureRecognizer.Point>();
        // Stroke index i is passed as each point's stroke ID, keeping separate strokes apart for
        // the recognizer.
        for (int i = 0; i < shapes.Count; i++)
        {
            LineRenderer shape = shapes[i];
            for (int p = 0; p < shape.positionCount; p++)
            {
                allPointList.Add(new PDollarGestureRecognizer.Point(shape.GetPosition(p).x, shape.GetPosition(p).y, i));
            }
        }

        // Recognition
        PDollarGestureRecognizer.Gesture candidate = new PDollarGestureRecognizer.Gesture(allPointList.ToArray(), "");
        PDollarGestureRecognizer.Result result = PDollarGestureRecognizer.PointCloudRecognizer.Classify(candidate, trainingSet.ToArray());

        Debug.Log(result.GestureClass + " " + result.Score);

        // Below or equal to passingScore nothing is activated, but draw mode still ends.
        if(result.Score > passingScore)
        {
            // Completion
            ActivateKanji(result.GestureClass);
        }

        // Regardless of successful recognition or not, destroy all drawn shapes.

        ExitDrawMode();
    }

    public void ActivateKanji(string kanjiPhrase)
    {
        OnKanjiDrawn?.Invoke(kanjiPhrase, player);
    }
    #endregion

    public void EnableDrawing()
    {
        canDraw = true;
    }

    public void DisableDrawing()
    {
        canDraw = false;

        // Only exits when drawing, so OnExitCanvas is not raised a second time.
        if (inDrawMode)
        {
            ExitDrawMode();
        }
    }

    public delegate void DrawEvent(Vector2 point);
    public delegate void CanvasEvent();
    public delegate void KanjiEvent(string kanjiDrawn, PlayerController player);
}
