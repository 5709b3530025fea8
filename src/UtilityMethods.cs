/*
 * Static helpers: rewriting and logging files, splitting and sorting strings, vector and angle
 * math, random and circular points, hierarchy searches, recursive layer and component toggling,
 * physics probes with debug rays, and rounding. Most helpers stand alone. splitStrings reuses a
 * static list. sensorRaycast draws through drawSensorDebug, which honours a single-ray override
 * set by setNextSensorRaycastDebugRay.
 */
using DarkTonic.MasterAudio;
using Rewired;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using UnityEngine;

public class UtilityMethods {
    /// <summary>
    /// Shared by every splitStrings call; it is cleared first and its contents are copied into the
    /// returned array.
    /// </summary>
    static List<string> splitStringslist = new List<string>();
    /// <summary>
    /// Detached, the child's localScale equals its world scale. Reassigning parent keeps the world
    /// transform, so Unity recomputes the local scale that keeps it.
    /// </summary>
    public static void setGlobalScaleOfChild(Transform child, Vector3 scale) {
        Transform originalParent = child.parent;
        child.parent = null;
        child.localScale = scale;
        child.parent = originalParent;
    }
    /// <summary>
    /// Runs a three-state scan. State 1 copies lines until one contains "MARKER:" plus beginMarker,
    /// keeps that line and inserts content. State 2 drops lines up to the end-marker line, which is
    /// kept. State 3 copies the rest. For example, A, MARKER:x, old, MARKER:y, B with content [new]
    /// becomes A, MARKER:x, new, MARKER:y, B.
    /// </summary>
    public static void replaceInFileBetweenMarkers(string filePath, string beginMarker, string endMarker, List<string> content) {
        List<string> rawContent = new List<string>();
        string[] originalContent = File.ReadAllLines(filePath);
        int state = 1;
        for(long i = 0; i < originalContent.Length; i++) {
            switch(state) {
                case 1:
                if(originalContent[i].Contains("MARKER:" + beginMarker)) {
                    rawContent.Add(originalContent[i]);
                    state = 2;
                    rawContent.AddRange(content);
                }
                else
                    rawContent.Add(originalContent[i]);
                break;
                case 2:
                if(originalContent[i].Contains("MARKER:" + endMarker)) {
                    state = 3;
                    rawContent.Add(originalContent[i]);
                }
                break;
                case 3:
                rawContent.Add(originalContent[i]);
                break;
            }
        }

        // The file is written anyway. With no begin marker it comes out unchanged; with no end
        // marker, everything after the begin marker is replaced by content.
        if(state != 3) {
            Debug.LogError("Missing Marker " + beginMarker + " or " + endMarker);
        }

        File.WriteAllLines(filePath, rawContent.ToArray());
    }

    /// <summary>
    /// Drops the vertical part. With normalize, a tiny or zero horizontal part gives Vector3.zero.
    /// </summary>
    public static Vector3 projectOnPlaneXZ(Vector3 input, bool normalize = false) {
        if(normalize) {
            return new Vector3(input.x, 0, input.z).normalized;
        }
        else {
            return new Vector3(input.x, 0, input.z);
        }        
    }

    /// <summary>
    /// Radians between input and the X axis (or -X when inverted), as acos of the component over
    /// the magnitude the caller passes. For example, (1,1,0) with magnitude 1.414 gives acos(0.707)
    /// ≈ 0.785. A ratio outside [-1,1], including one from a zero magnitude, gives NaN.
    /// </summary>
    public static float radAngleWithAxisX(Vector3 input, float inputMagnitude, bool invertAxis = false) {
        if(invertAxis) {
            return Mathf.Acos(-input.x / inputMagnitude);
        }
        else {
            return Mathf.Acos(input.x / inputMagnitude);
        }
    }

    /// <summary>
    /// Same as the X version, for the Y axis.
    /// </summary>
    public static float radAngleWithAxisY(Vector3 input, float inputMagnitude, bool invertAxis = false) {
        if(invertAxis) {
            return Mathf.Acos(-input.y / inputMagnitude);
        }
        else {
            return Mathf.Acos(input.y / inputMagnitude);
        }
    }

    /// <summary>
    /// Same as the X version, for the Z axis.
    /// </summary>
    public static float radAngleWithAxisZ(Vector3 input, float inputMagnitude, bool invertAxis = false) {
        if(invertAxis) {
            return Mathf.Acos(-input.z / inputMagnitude);
        }
        else {
            return Mathf.Acos(input.z / inputMagnitude);
        }
    }

    /// <summary>
    /// Sweeps a sphere of radius 0.6 from origin to destination. If nothing is hit and checkBack is
    /// set, it sweeps back from destination, because a sphere cast doesn't report colliders it
    /// starts inside.
    /// </summary>
    public static bool raycastCheck(Vector3 origin, Vector3 destination, LayerMask targetLayers, QueryTriggerInteraction triggerInteraction, bool checkBack) {
        Vector3 raycastVector;
        float raycastDistance;

        raycastVector = destination - origin;
        raycastDistance = raycastVector.magnitude;
        Ray rayCheckNormal = new Ray(origin, raycastVector);

        //Checking negative and positive raycasts for the cases when the unit is nesting  

        if(Physics.SphereCast(rayCheckNormal, 0.6f, raycastDistance, targetLayers, triggerInteraction)) {
            return true;
        }
        Ray rayCheckInverted = new Ray(destination, -raycastVector);
        if(checkBack) {
            return Physics.SphereCast(rayCheckInverted, 0.6f, raycastDistance, targetLayers, triggerInteraction);
        }
        return false;
    }
    
    /// <summary>
    /// Joins the elements with no separator. strings[0] seeds the builder, so the array needs at
    /// least one element.
    /// </summary>
    public static string concatenateStrings(string[] strings) {
        StringBuilder concat = new StringBuilder(strings[0]);
        for(int i = 1; i < strings.Length; i++) {
            concat.Append(strings[i]);
        }
        return concat.ToString();
    }

    /// <summary>
    /// Splits one character at a time. The extra pass at i == Length flushes the last piece, so
    /// empty pieces are kept: "a,,b," on ',' gives [a, "", b, ""], and "" gives [""].
    /// </summary>
    public static string[] splitStrings(string stringToSplit, char separator) {
        splitStringslist.Clear();
        StringBuilder builder = new StringBuilder(string.Empty);
        for(int i = 0; i <= stringToSplit.Length; i++) {
            if(i == stringToSplit.Length) {
                splitStringslist.Add(builder.ToString());
                break;
            }
            if(stringToSplit[i] == separator) {
                splitStringslist.Add(builder.ToString());
                builder.Remove(0, builder.Length);
            }
            else {
                builder.Append(stringToSplit[i]);
            }
        }
        return splitStringslist.ToArray();
    }

    /// <summary>
    /// Splits on CRLF, the platform newline and LF, dropping empty entries, so "a\r\n\r\nb" gives
    /// [a, b].
    /// </summary>
    public static string[] newLineSplitter(string text) {
        return text.Split(new string[] { "\r\n", Environment.NewLine, "\n"},  StringSplitOptions.RemoveEmptyEntries);        
    }

    /// <summary>
    /// Writes one line to a GameLogs folder beside the data folder, creating the folder when
    /// needed. With append false, each call overwrites the file.
    /// </summary>
    public static void logToFile(string content, string fileName = "DebugLog.log", bool append = false, bool addTimeTag = true) {
        string path = Application.dataPath + "/../GameLogs/";
        if(!Directory.Exists(path)) {
            Directory.CreateDirectory(path);
        }
        if(GameOptions.Self.debugFileSystem) Debug.Log("UTILITYMETHODS -> logToFile: " + content + " " + fileName);
        StreamWriter writer = new StreamWriter(path + fileName, append);
        if(addTimeTag) {
            // The tag is the UTC time in long format, in brackets, placed before the text.
            content = "[" + DateTime.UtcNow.ToLongTimeString() + "]" + content;
        }
        writer.WriteLine(content);
        writer.Close();
        if(GameOptions.Self.debugFileSystem) Debug.Log("UTILITYMETHODS -> logToFile (end)");
    }

    /// <summary>
    /// Never overwrites a file. It picks name_yyyyMMdd_N.ext with the smallest N, starting at 1,
    /// that doesn't exist yet. If indexes 1 and 2 exist for today, it writes index 3.
    /// </summary>
    public static void logToTimeStampedFile(string content, string fileName = "DebugLog", string extension = "log") {
        string path = Application.dataPath + "/../GameLogs/";
        if(!Directory.Exists(path)) {
            Directory.CreateDirectory(path);
        }
        int append = 1;
        string appendedFileName;
        //Check if file stamp exists; if so, just add 1 until this index doesn't exists
        do {
            // Uses the local date, unlike the UTC time tag in logToFile.
            appendedFileName = fileName + "_" + System.DateTime.Now.ToString("yyyyMMdd") + "_" + append + "." + extension;
            append++;
        } while(File.Exists(path + appendedFileName));
        if(GameOptions.Self.debugFileSystem) Debug.Log("UTILITYMETHODS -> logToFile: " + content + " " + appendedFileName);
        StreamWriter writer = new StreamWriter(path + appendedFileName, false);
        
        writer.WriteLine(content);
        writer.Close();
        if(GameOptions.Self.debugFileSystem) Debug.Log("UTILITYMETHODS -> logToFile (end)");
    }

    /// <summary>
    /// Expects eight hex digits in RRGGBBAA order with no leading '#'; shorter input throws from
    /// Substring. "FF000080" gives red at alpha 128/255.
    /// </summary>
    public static Color hexToColor(string hex) {
        byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
        byte a = byte.Parse(hex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);
        return new Color32(r, g, b, a);
    }

    /// <summary>
    /// Splits on separator keeping empty pieces, sorts them with the default string comparer, then
    /// joins them again. For example, "c;a;b" with ";" gives "a;b;c".
    /// </summary>
    public static string reorderSeparatedStrings(string mainString, string separator) {
        string result = string.Empty;
        if(mainString.IsNullOrEmpty()) {
            return result;
        }
        List<string> stringList = mainString.Split(new string[] { separator }, StringSplitOptions.None).ToList();
        stringList.Sort();
        string[] reorderedString = stringList.ToArray();
        for(int i = 0; i < reorderedString.Length; i++) {
            if(i != 0)
                result += separator;
            result += reorderedString[i];
        }
        return result;
    }

    /// <summary>
    /// Mean of the contact points; an empty array divides zero by zero and gives NaN components.
    /// </summary>
    public static Vector3 averageCollisionPosition(ContactPoint[] contacts) {
        Vector3 average = Vector3.zero;
        foreach(ContactPoint c in contacts) {
            average += c.point;
        }
        average /= contacts.Length;
        return average;
    }

    /// <summary>
    /// Maps value from the input range onto the output range. Both Unity calls clamp, so the result
    /// stays in range: (0, 10, 100, 200, 2.5) gives 125, and 15 gives 200.
    /// </summary>
    public static float lerpProportion(float inMin, float inMax, float outMin, float outMax, float value) {
        return Mathf.Lerp(outMin, outMax, Mathf.InverseLerp(inMin, inMax, value));
    }

    /// <summary>
    /// For an active parent this yields the parent's own Transform. Enumerating a Transform visits
    /// only its direct children, so this searches one level.
    /// </summary>
    public static GameObject findFirstChildByName(string name, GameObject parent) {
        Transform objList = parent.GetComponentInChildren<Transform>();
        foreach(Transform t in objList) {
            if(t.name == name && t.gameObject != parent)
                return t.gameObject;
        }
        return null;
    }
    /// <summary>
    /// Depth-first search: each direct child is checked by name, then searched inside before its
    /// next sibling. The first match wins, else null.
    /// </summary>
    public static GameObject findChildByName(string name, GameObject parent) {
        Transform objList = parent.GetComponentInChildren<Transform>();
        foreach(Transform t in objList) {
            if(t.name == name)
                return t.gameObject;
            else {
                GameObject foundChild = findChildByName(name, t.gameObject);
                if(foundChild != null)
                    return foundChild;
            }
        }
        return null;
    }

    /// <summary>
    /// Collects the whole subtree, then keeps the Transforms whose parent is the given one. The
    /// parent itself fails that test. getInactive adds inactive descendants.
    /// </summary>
    public static Transform[] getOnlyDirectChildren(Transform parent, bool getInactive = false) {
        List<Transform> foundChildren = new List<Transform>();
        Transform[] objList = parent.GetComponentsInChildren<Transform>(getInactive);
        foreach(Transform t in objList) {
            if(t.parent == parent)
                foundChildren.Add(t);
        }
        return foundChildren.ToArray();
    }

    /// <summary>
    /// Returns a random value whose size lies in [minRadius, maxRadius], with a random sign. A draw
    /// in ±(max-min) is pushed out by minRadius on its own side. With min 2 and max 5, a draw of
    /// -0.5 gives -1.5, then -3.5.
    /// </summary>
    public static float getPointInsideThorus1D(float minRadius = 0f, float maxRadius = 1f) {
        float baseResult = UnityEngine.Random.Range(-1f, 1f) * (maxRadius - minRadius);
        float segment = Mathf.Sign(baseResult) * minRadius;
        return baseResult + segment;
    }

    /// <summary>
    /// Places a point in a disc of radius max-min, then pushes it outward along its own direction
    /// by minRadius, so its length falls in [minRadius, maxRadius].
    /// </summary>
    public static Vector2 getPointInsideThorus2D(float minRadius = 0f, float maxRadius = 1f) {
        Vector2 baseResult = UnityEngine.Random.insideUnitCircle * (maxRadius - minRadius);
        Vector2 segment = baseResult.normalized * minRadius;
        return baseResult + segment;
    }

    /// <summary>
    /// Spaces the points evenly, counterclockwise in the XY plane from phaseInDeg. Fewer than one
    /// point returns null. Four points at radius 2 and phase 0 give (2,0), (0,2), (-2,0), (0,-2),
    /// up to float error.
    /// </summary>
    public static Vector2[] getPointsOnCirle(int numberOfPoints, float radius = 1f, float phaseInDeg = 0f) {
        if(numberOfPoints < 1) {
            return null;
        }
        Vector2[] points = new Vector2[numberOfPoints];
        float angleIncrement = 360f / numberOfPoints * Mathf.Deg2Rad;
        float angle = phaseInDeg * Mathf.Deg2Rad;
        for(int i = 0; i < numberOfPoints; i++) {
            points[i] = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * radius;
            angle += angleIncrement;
        }
        return points;
    }

    /// <summary>
    /// Same spacing in the XZ plane: sine goes on Z and Y stays 0.
    /// </summary>
    public static Vector3[] getPointsOn3dCirle(int numberOfPoints, float radius = 1f, float phaseInDeg = 0f) {
        if(numberOfPoints < 1) {
            return null;
        }
        Vector3[] points = new Vector3[numberOfPoints];
        float angleIncrement = 360f / numberOfPoints * Mathf.Deg2Rad;
        float angle = phaseInDeg * Mathf.Deg2Rad;
        for(int i = 0; i < numberOfPoints; i++) {
            points[i] = new Vector3(Mathf.Cos(angle), 0, Mathf.Sin(angle)) * radius;
            angle += angleIncrement;
        }
        return points;
    }

    /// <summary>
    /// Reaches inactive descendants too; the childCount check ends the recursion at leaves.
    /// </summary>
    public static void SetLayerRecursively(Transform root, int layer) {
        root.gameObject.layer = layer;
        if(root.childCount == 0) {
            return;
        }

        foreach(Transform child in root.GetComponentsInChildren<Transform>(true)) {
            if(child != root) {
                SetLayerRecursively(child, layer);
            }
        }
    }

    /// <summary>
    /// With disable true, rigidbodies become kinematic and renderers and colliders are disabled;
    /// false undoes both.
    /// </summary>
    public static void DisableComponentsRecursively(Transform root, bool rigidbody, bool renderer, bool collider, bool disable = true) {
        // Each flag selects one component kind. Only the component GetComponent returns on each
        // object is changed, and inactive descendants are included.
        if(rigidbody && root.gameObject.GetComponent<Rigidbody>() != null) {
            root.gameObject.GetComponent<Rigidbody>().isKinematic = disable;
        }

        if(renderer && root.gameObject.GetComponent<Renderer>() != null) {
            root.gameObject.GetComponent<Renderer>().enabled = !disable;
        }

        if(collider && root.gameObject.GetComponent<Collider>() != null) {
            root.gameObject.GetComponent<Collider>().enabled = !disable;
        }

        if(root.childCount == 0) {
            return;
        }

        foreach(Transform child in root.GetComponentsInChildren<Transform>(true)) {
            if(child != root) {
                DisableComponentsRecursively(child, rigidbody, renderer, collider, disable);
            }
        }
    }

    /// <summary>
    /// Resolves each hit collider through SceneManager.GetRootGameObject to a GameUnitConnector and
    /// keeps the unit if it has any of the comma-separated tags. Tags aren't trimmed, so "a, b"
    /// tests " b". A unit with several colliders inside is added once for each.
    /// </summary>
    public static List<GameUnit> checkGameUnitsInSphere(Vector3 position, float radius, string tags, LayerMask mask) {
        // Only as many colliders as the shared GameOptions.detectedColliders buffer holds are
        // seen.
        int checks = Physics.OverlapSphereNonAlloc(position, radius, GameOptions.detectedColliders, mask);
        List<GameUnit> detectedUnits = new List<GameUnit>();
        string[] splittedTags = tags.Split(',');
        for(int i = 0; i < checks; i++) {
            GameObject topmostParent = SceneManager.GetRootGameObject(GameOptions.detectedColliders[i].transform).gameObject;
            GameUnitConnector connector = topmostParent.GetComponent<GameUnitConnector>();
            if(connector == null)
                continue;
            GameUnit unit = connector.gameUnit;
            bool performUnitFiltering = false;
            for(int j = 0; j < splittedTags.Length; j++) {
                if(unit.isTagged(splittedTags[j])) {
                    performUnitFiltering = true;
                    break;
                }
            }
            if(performUnitFiltering)
                detectedUnits.Add(unit);
        }
        return detectedUnits;
    }

    /// <summary>
    /// Override for the next drawn sensor ray only: setNextSensorRaycastDebugRay sets it, and
    /// drawSensorDebug clears it after drawing.
    /// </summary>
    private static bool sensorDebugOverride = false;
    private static bool sensorDebugOverrideDraw = false;
    private static Color sensorDebugOverrideHitColor;
    private static Color sensorDebugOverrideMissColor;

    /// <summary>
    /// Casts from rayStart plus shift along rayVector, for exactly its length; the default shift is
    /// zero.
    /// </summary>
    public static bool sensorRaycast(Vector3 rayStart, Vector3 rayVector, LayerMask mask, Vector3 shift = new Vector3( )) {
        bool ret = false;
        float maxDistance = rayVector.magnitude;
        rayVector.Normalize();
        Ray checkRay = new Ray(rayStart + shift, rayVector);        
        ret = Physics.Raycast(checkRay, maxDistance, mask);

        drawSensorDebug(checkRay.origin, checkRay.direction, maxDistance, ret);
        return ret;
    }

    /// <summary>
    /// Passing false hides the next ray. The default colours are transparent black.
    /// </summary>
    public static void setNextSensorRaycastDebugRay(bool _sensorDebugOverrideDraw, Color _sensorDebugOverrideHitColor = new Color(), Color _sensorDebugOverrideMissColor = new Color()) {
        sensorDebugOverride = true;
        sensorDebugOverrideDraw = _sensorDebugOverrideDraw;
        sensorDebugOverrideHitColor = _sensorDebugOverrideHitColor;
        sensorDebugOverrideMissColor = _sensorDebugOverrideMissColor;
    }

    private static void drawSensorDebug(Vector3 origin, Vector3 direction, float length, bool result) {
        // This returns before the override is cleared, so while debug rays are off, a pending
        // override waits for the next drawn ray.
        if(!GameOptions.Self.showSensorDebugRays)
            return;

        if(sensorDebugOverride) {
            if(sensorDebugOverrideDraw)
                Debug.DrawRay(origin, direction * length, result ? sensorDebugOverrideHitColor : sensorDebugOverrideMissColor);
        }
        else
            Debug.DrawRay(origin, direction * length, result ? GameOptions.Self.debugRayHitColor : GameOptions.Self.debugRayMissColor);

        sensorDebugOverride = false;
    }

    /// <summary>
    /// Shrinks the interval to reductionPercentage of its width, either around its middle or
    /// anchored at min. For example (0, 10, 0.5) gives (2.5, 7.5), and with fixedMin it gives (0,
    /// 5). Without a percentage it keeps the middle half.
    /// </summary>
    public static Vector2 IntervalReductor1D(float min, float max, float reductionPercentage = 0.5f, bool fixedMin = false) {
        
        float factor = max - min;
        // A zero-width interval comes back as is.
        if(factor == 0f) {
            return new Vector2(min, max);
        }
        factor *= reductionPercentage;
        if(fixedMin) {
            return new Vector2(min, min + factor);
        }
        float med = (min + max) * 0.5f;
        // Half of the reduced width goes on each side of the midpoint.
        factor *= 0.5f;
        return new Vector2(med - factor, med + factor);
    }

    /// <summary>
    /// Multiplies component by component; no sum is taken. With invertContravector it divides by
    /// the second vector's components, so a zero component gives infinity or NaN. (2,3,4) and
    /// (1,2,4) give (2,6,16), or (2,1.5,1) when inverted.
    /// </summary>
    public static Vector3 EinsteinSum(Vector3 covariantVector, Vector3 contravariantVector, bool invertContravector = false) {
        if(invertContravector) {
            contravariantVector = new Vector3(1f / contravariantVector.x, 1f / contravariantVector.y, 1f / contravariantVector.z);
        }
        return new Vector3(covariantVector.x * contravariantVector.x, covariantVector.y * contravariantVector.y, covariantVector.z * contravariantVector.z);
    }

    /// <summary>
    /// Keeps only the part of the rotation about axis. The rotation becomes its axis scaled by its
    /// angle in degrees, which is projected onto axis and rebuilt from its length and direction. A
    /// 90° turn about (1,1,0)/√2 projected on X gives about 63.6° about X. A turn perpendicular to
    /// axis gives identity.
    /// </summary>
    public static Quaternion ProjectQuaternionOnAxis(Quaternion rotation, Vector3 axis) {
        Vector3 axisAngle;
        float angle = 0f;
        axisAngle = new Vector3(0f, 0f, 0f);

        axis.Normalize();
        rotation.ToAngleAxis(out angle, out axisAngle);

        axisAngle *= angle;
        axisAngle = Vector3.Project(axisAngle, axis);
        angle = axisAngle.magnitude;
        axisAngle.Normalize();
        Quaternion projection = Quaternion.AngleAxis(angle, axisAngle);

        return projection;
    }

    /// <summary>
    /// Scales by ten once per digit, rounds with Mathf.Round (halves go to the even neighbour),
    /// then scales back. 3.14159 with 2 digits goes 314.159, 314, 3.14. Zero or negative digits
    /// just round.
    /// </summary>
    public static float RoundToDigit(float num, int digits) {
        //for round with 2 digits, it will be 100 = 10 * 10
        for(int i = 0; i < digits; i++) {
            num *= 10;
        }

        num = Mathf.Round(num);
        for(int i = 0; i < digits; i++) {
            num /= 10;
        }

        return num;
    }

    /// <summary>
    /// Applies the float rounding to x and y separately.
    /// </summary>
    public static Vector2 RoundToDigit(Vector2 vect, int digits) {
        //for round with 2 digits, it will be 100 = 10 * 10
        float[] elem = new float[] { vect.x, vect.y };
        for(int j = 0; j < 2; j++) {
            for(int i = 0; i < digits; i++) {
                elem[j] *= 10;
            }

            elem[j] = Mathf.Round(elem[j]);
            for(int i = 0; i < digits; i++) {
                elem[j] /= 10;
            }
        }

        return new Vector2(elem[0], elem[1]);
    }

    /// <summary>
    /// Applies the float rounding to x, y and z separately.
    /// </summary>
    public static Vector3 RoundToDigit(Vector3 vect, int digits) {
        //for round with 2 digits, it will be 100 = 10 * 10
        float[] elem = new float[] { vect.x, vect.y, vect.z };
        for(int j = 0; j < 3; j++) {
            for(int i = 0; i < digits; i++) {
                elem[j] *= 10;
            }

            elem[j] = Mathf.Round(elem[j]);
            for(int i = 0; i < digits; i++) {
                elem[j] /= 10;
            }
        }

        return new Vector3(elem[0], elem[1], elem[2]);
    }
}
