/// <summary>
/// Shows one licenses list item made from listItemPrefab and turns off scrolling if that item is
/// shorter than the visible area.
/// </summary>
public class SettingsLicensesScrollingList : BaseVerticalScrollingList {
    // ScrollingList implementations-----------------------------------------------------
    protected override void AddInitialItems() {
        AddListItem();

        if (contentLength < visibleAreaLength) {
            DisableScrolling();
        }
    }
    
    private void AddListItem() {
        SettingsLicensesListItem item = Helpers.CreateInstance<SettingsLicensesListItem>(listItemPrefab, transform, true);
        item.Initialize();
        AddItem(item);
    }
}
