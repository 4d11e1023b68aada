/*
 * Exercises the map editor's camera and selection through scripted drags. The drags use button 1
 * to pan and button 0 to move or select objects. The camera, editor and fighter are looked up once
 * and then checked after each step, so every later step starts from the zoom and pan left by the
 * earlier ones.
 */
using Xunit;

namespace Game.Tests
{
    public class EditorTests
    {
        [Fact]
        public void MapEditorZoomsPansAndDragsTheFighterUnderTheCursor()
        {
            var run = new GameRun(editor: true);
            Assert.Contains("menus: MapView", run.Screen);
            dynamic camera = run.Call("GameObject", "Find", "MapCamera").GetComponent(run.Type("Camera"));
            dynamic editor = run.Call("GameObject", "Find", "MapView").GetComponent(run.Type("EditorMapController"));
            dynamic fighter = run.Call("GameObject", "Find", "Opponent");

            run.Do("tap EditorMapController.OnClickZoomPlus");
            // One zoom step sets the orthographic size to 4, so the view is 8 units high. The
            // pixel-to-unit check below depends on that.
            Assert.Equal(4f, (float)camera.orthographicSize);

            run.Do("drag 1 652 300 600 300"); // a right drag to the left pans the view right, to the opponent
            Assert.InRange((float)camera.transform.position.x, 11f, 13f);

            var start = fighter.transform.position;
            var point = camera.WorldToScreenPoint(start);
            run.Do($"drag 0 {point.x} {point.y} {point.x + 180} {point.y}");
            // The view is 8 units over 720 px, so 180 px gives 180 × 8 / 720 = 2 units. The range
            // absorbs float error.
            float moved = (float)fighter.transform.position.x - (float)start.x;
            Assert.InRange(moved, 1.9f, 2.1f); // 180 px of 720 on a view 8 units high
            Assert.Same(fighter, editor.SelectedObject);

            float cameraX = camera.transform.position.x;
            // Both drags start off screen at (-50, -50). The button 1 drag must not pan, and the
            // button 0 drag must not change the selection.
            run.Do("drag 1 -50 -50 -150 -50", "drag 0 -50 -50 -10 -10");
            Assert.Equal(cameraX, (float)camera.transform.position.x);
            Assert.Same(fighter, editor.SelectedObject);

            // A drag released outside the view, then a click on empty space: nothing moves, nothing is selected.
            point = camera.WorldToScreenPoint(fighter.transform.position);
            run.Do($"drag 0 {point.x} {point.y} {point.x} -20");
            float fighterX = fighter.transform.position.x;
            run.Do("drag 0 640 700 700 700");
            Assert.Equal(fighterX, (float)fighter.transform.position.x);
            // A button 0 drag that starts on empty space clears the selection.
            Assert.Null((object)editor.SelectedObject);
            Assert.Empty(run.Exceptions);
        }
    }
}
