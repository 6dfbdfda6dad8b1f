/// <summary>
/// Dialog context carrying an in-house large image ad; its constructor leaves From null.
/// </summary>
public class InHouseAdDialogContext : DialogContext {

    public InHouseAdDialogContext(InHouseAdLargeImg inHouseAdLargeImg) : base(null){
        InHouseAdLargeImg = inHouseAdLargeImg;
    }

    public InHouseAdLargeImg InHouseAdLargeImg { get; set; }

}
