// Hands a page event to the host, which calls HandleCallbackAsync with its name and arguments.
function raiseEvent(name, args) {
    window.parent.postMessage({ id: "{{id}}", version: {{version}}, event: name, arguments: args }, "*");
}
