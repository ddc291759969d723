/*
 * Drives a CustomButton through EngineHost pointer input. It checks that handlers fire for the
 * event type they were added to until removed, and that a press holds until release wherever the
 * pointer goes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Type = CustomButton.CustomButtonEventType;

public class CustomButtonTests : TestBase
{
    [Fact]
    public void HandlersRunForTheTypeTheyWereAddedToUntilRemoved()
    {
        GameObject go = new GameObject("button");
        CustomButton button = go.AddComponent<CustomButton>();
        List<string> log = new List<string>();
        PointerEventAction down = d => log.Add("down");
        button.AddEvent(Type.click, d => log.Add("click"));
        button.AddEvent(Type.pointer_down, down);
        button.AddEvent(Type.pointer_enter, d => log.Add("enter"));
        button.AddEvent(Type.pointer_exit, d => log.Add("exit"));
        button.AddEvent(Type.pointer_up, d => log.Add("up"));

        EngineHost.Click(go);
        // The click yields enter, down, up and click; only moving away afterwards adds the exit.
        EngineHost.Move(Vector3.one);
        Assert.Equal(new[] { "enter", "down", "up", "click", "exit" }, log);

        log.Clear();
        button.RemoveEvent(down);
        // Removing a handler that was never added must leave the registered ones untouched.
        button.RemoveEvent(d => { });
        EngineHost.Click(go);
        // No exit is logged this time, because the pointer stays over the button after the click.
        Assert.Equal(new[] { "enter", "up", "click" }, log);
    }

    [Fact]
    public void PressStaysUntilReleaseWhereverThePointerGoes()
    {
        GameObject go = new GameObject("button");
        CustomButton button = go.AddComponent<CustomButton>();
        EngineHost.Move(Vector3.one, go);
        Assert.Equal(CustomButton.CustomButtonState.hovered, button.customButtonState);
        EngineHost.Move(Vector3.one);
        Assert.Equal(CustomButton.CustomButtonState.none, button.customButtonState);

        EngineHost.Press(Vector3.one, go);
        // Dragging off and back while still held keeps the state pressed rather than hovered.
        EngineHost.Move(new Vector3());
        EngineHost.Move(Vector3.one, go);
        Assert.Equal(CustomButton.CustomButtonState.pressed, button.customButtonState);
        Assert.Equal(CustomButton.CustomButtonPressureState.pressed, button.customButtonPressureState);

        EngineHost.Release();
        Assert.Equal(CustomButton.CustomButtonPressureState.released, button.customButtonPressureState);
    }
}
