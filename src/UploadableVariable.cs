/// <summary>
/// A variable that can be uploaded to peristent storage.
/// </summary>
public class UploadableVariable {
	bool currentValue = false;
	bool uploadedValue = true;

	/// <summary>
	/// Initializes a new instance of the <see cref="UploadableVariable"/> class.
	/// </summary>
	/// <param name="currentValue">The current value.</param>
	/// <param name="uploadedValue">The uploaded value.</param>
	public UploadableVariable(bool currentValue, bool uploadedValue) {
		this.currentValue = currentValue;
		this.uploadedValue = uploadedValue;
	}

	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="UploadableVariable"/> is uploading.
	/// </summary>
	/// <value><c>true</c> if uploading; otherwise, <c>false</c>.</value>
	public bool IsUploading {
		get;
		set;
	}

	/// <summary>
	/// Gets the uploaded value.
	/// </summary>
	/// <returns><c>true</c>, if uploaded value was gotten, <c>false</c> otherwise.</returns>This function will only return the value in the json file on exit.
	public bool GetUploaded() {
		return uploadedValue;
	}

	/// <summary>
	/// Gets the value.
	/// </summary>
	/// <returns><c>true</c>, if was gotten, <c>false</c> otherwise.</returns>
	public bool Get() {
		return currentValue;
	}

	/// <summary>
	/// Is the value uploaded.
	/// </summary>
	/// <returns><c>true</c>, if uploaded, <c>false</c> otherwise.</returns>Compares the values instead of the "isUploaded"
	public bool IsUploaded() {
		// Uploaded means the current value equals the last uploaded value; IsUploading is not
		// consulted.
		return currentValue == uploadedValue;
	}

	/// <summary>
	/// Set the value.
	/// </summary>
	/// <param name="value">If set to <c>true</c> value.</param>
	/// <param name="isUploaded">If set to <c>true</c> is uploaded.</param>
	public void Set(bool value, bool isUploaded = false) {
		currentValue = value;
		if(isUploaded) {
			uploadedValue = currentValue;
		}
	}
}
